/*
 * Runs a horizontal character picker that snaps so one character sits at the viewport centre.
 * SetSkin jumps there at once and shows each character's preview or silhouette by the user's
 * level. A drag calls OnDrag to stop any easing, and DragEnd starts easing toward the nearest
 * character. Update eases the content each frame and, on arrival, passes the chosen skin to the
 * message box.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollSnap: MonoBehaviour {
	public UISelectCharacterMessageBox messagexBox;

	public RectTransform content;
	public UnityEngine.UI.ScrollRect scroll;
	public SelectCharacter[] Characters;
	public Canvas canvas;
	
	bool _lerp;
	Vector2 _lerp_target;

	/// <summary>
	/// Skin value of the centred character, shared by SetSkin, FindClosest, SnapToRect and Update.
	/// </summary>
	int currentSkin;


	public void SetSkin(int skin){
		currentSkin = skin;
		SnapToRect(GetCharacterBySkin(skin).GetComponent<RectTransform>());

		for (int i = 0; i < Characters.Length; ++i) {
			int reqLvl = (int)global.gameController.GetLevelForSkin(Characters[i].type);
			int userLvl = (int)global.gameController.GetUserLevel();
			// The preview shows when the user's level is at least the skin's level, e.g. level 5
			// against required 5; otherwise the silhouette shows.
			Characters[i].GetComponent<UnityEngine.UI.Image>().sprite =  userLvl >= reqLvl ?  Characters[i].previewSprite : Characters[i].previewSilhouette;
		}
	}

	public Sprite GetImageBySkin(int skin){
		return GetCharacterBySkin(skin).previewSprite;
	}

	SelectCharacter GetCharacterBySkin(int skin){
		for (int i = 0; i < Characters.Length; ++i) {
			if((int)Characters[i].type == skin){
				return Characters[i];
			}
		}
		// With no match this falls back to the first character; an empty array throws here.
		return Characters[0];
	}

	void SnapToRect(RectTransform target) {
		// Forces a canvas layout update first, so the positions read below are current.
		Canvas.ForceUpdateCanvases ();
		content.anchoredPosition = new Vector2 (
			scroll.transform.InverseTransformPoint (content.position).x
				- scroll.transform.InverseTransformPoint (GetCharacterBySkin(currentSkin).GetComponent<RectTransform> ().position).x
				+ scroll.viewport.rect.width / 2.0f, content.anchoredPosition.y);
	}

	void Update() {
		if (_lerp) {
			// The step is 15 × deltaTime of the remaining gap, about 0.25 at 60 fps; the final
			// exact assignment removes what is left.
			content.anchoredPosition = Vector3.Lerp(content.anchoredPosition, _lerp_target, 15 * Time.deltaTime);
			if (Vector3.Distance(content.anchoredPosition, _lerp_target) < 0.01f) {
				_lerp = false;
				content.anchoredPosition = _lerp_target;
				messagexBox.SetSkin(currentSkin);
			}
		}
	}

	public void DragEnd() {
		if (scroll.horizontal) {
			_lerp = true;
			_lerp_target = FindClosest();
		}
	}

	public void OnDrag() {
		_lerp = false;
	}

	Vector2 FindClosest() {
		Vector2 result = Vector2.zero;
		float distance = Mathf.Infinity;
		int i;
		float currentDistance = 0;

		for(i = 0; i < Characters.Length; ++i){
			// Viewport width times the canvas scale factor gives the centre in world units,
			// matching the characters' world x.
			currentDistance = Mathf.Abs(Characters[i].GetComponent<RectTransform>().position.x - (scroll.viewport.position.x +  scroll.viewport.rect.width * canvas.scaleFactor / 2));
			if(currentDistance < distance){
				distance = currentDistance;
				result.x = scroll.transform.InverseTransformPoint (content.position).x
					- scroll.transform.InverseTransformPoint (Characters[i].GetComponent<RectTransform>().position).x
						+ scroll.viewport.rect.width / 2;

				// The strict < keeps the first of equally near characters, and currentSkin changes
				// as a side effect.
				currentSkin = (int)Characters[i].type;
			}
		}

		result.y = content.anchoredPosition.y;
		return result;
	}
}
