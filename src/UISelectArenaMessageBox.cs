/*
 * Fills a horizontal scroll view with one row per arena when the box is shown, and marks the
 * selected arena by showing its row's title. Close destroys the rows, so every Show rebuilds them
 * from scratch. UpdateArenas only refreshes the mark on the rows that already exist.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UISelectArenaMessageBox : UIMessageBox {
    public RectTransform arenaContent;
    public ScrollRect arenaScroll;
    public GameObject arenaRowPrefab;

    protected override void Show() {
        base.Show();
        
        Arena currentArena = @global.gameController.GetSelectedArena();
        GameObject go = null;
        UIArenaRow row = null;
        float startPosX = 0;
        Vector2 cellSize = new Vector2(230, 230);
        Arena[] arenaArray = @global.gameController.GetArenaArray();
        // The content is one 230-unit cell wide per arena, so 5 arenas give 1150 by 230.
        arenaContent.sizeDelta = new Vector2(arenaArray.Length * cellSize.x, cellSize.y);
        for (int i = 0; i < arenaArray.Length; i++) {
            Arena arena = arenaArray[i];
            // Rows are placed at x = 0, 230, 460 and so on, and SetParent with false keeps that as
            // the local position under the content.
            go = (GameObject) Instantiate(arenaRowPrefab, new Vector3(startPosX, 0, 0), Quaternion.identity);
            go.transform.SetParent(arenaContent.transform, false);
            row = go.GetComponent<UIArenaRow>();
            row.description.text = arena.GetLocalizedName();
            row.arena = arena;
            row.image.sprite = arena.previewImage;
            row.title.gameObject.SetActive(currentArena == arena);
            startPosX += cellSize.x;
        }
        @global.gameController.UpdateFontForObject(arenaContent.transform);
        // Forces the layout to update before the content position is set.
        Canvas.ForceUpdateCanvases();
        // Moves the content 10 units right and down by half its height, which is -115 for 230-unit
        // cells.
        arenaContent.anchoredPosition = new Vector2(10.0f, -arenaContent.sizeDelta.y / 2);
    }
    
    public void UnloadScrollView() {
        // Inactive rows are included, so they are removed as well.
        UIArenaRow[] rows = arenaContent.GetComponentsInChildren<UIArenaRow>(true);
        for (int i = 0; i < rows.Length; i++) {
            Destroy(rows[i].gameObject);
        }
    }
    
    public override void Close() {
        base.Close();
        UnloadScrollView();
    }

    public void UpdateArenas() {
        Arena currentArena = @global.gameController.GetSelectedArena();
        UIArenaRow[] rows = arenaContent.GetComponentsInChildren<UIArenaRow>(true);
        foreach (UIArenaRow row in rows) {
            row.title.gameObject.SetActive(currentArena == row.arena);
        }
    }
}
