/*
 * Shows the game controller's stored console messages as a column of rows, each with the message
 * text in its colour and a shortened stack trace. OnClose destroys the rows, and OnButtonClear
 * empties the stored messages before removing and rebuilding the rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConsoleMessageBox : UIMessageBox
{
    public RectTransform content;
    public GameObject rowPrefab;

    protected override void Show()
    {
        GameObject newRow = null;
        UIConsoleRow consoleRow = null;
        float positionY = 0;

        for (int i = 0; i < @global.gameController.GetConsoleMessageCount(); i++)
        {
            ConsoleMessage message = @global.gameController.GetConsoleMessage(i);

            newRow = (GameObject)Instantiate(rowPrefab, new Vector3(0, positionY, 0), Quaternion.identity);

            newRow.transform.SetParent(content.transform, false);

            consoleRow = newRow.GetComponent<UIConsoleRow>();
            consoleRow.description.text = message.text;

            string stack = message.stackText;
            // Stack text longer than 256 characters is cut to its first 256 characters plus an
            // ellipsis, so a row shows at most 259.
            if (stack.Length > 256)
            {
                stack = stack.Substring(0, 256);
                stack += "...";
            }

            consoleRow.stack.text = stack;
            consoleRow.description.color = message.color;

            // Rows sit 150 units apart, so the content height ends up as 150 times the message
            // count.
            positionY -= 150;
        }

        @global.gameController.UpdateFontForObject(content.transform);

        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(positionY));
    }

    public void OnClose()
    {
        UIConsoleRow[] rows = content.GetComponentsInChildren<UIConsoleRow>(true);
        for (int i = 0; i < rows.Length; i++)
        {
            Destroy(rows[i].gameObject);
        }
    }

    public void OnButtonClear()
    {
        @global.gameController.ClearConsoleMessages();
        OnClose();
        Show();
    }
}
