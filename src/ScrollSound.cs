/*
 * Plays the menu scroll sound whenever a fast-moving scroll view's content crosses into another
 * row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSound : MonoBehaviour {
	private ScrollRect m_ScrollView;
	public float m_RowHeight;
	private int m_LastIndex;
	
	private void Start() {
		m_ScrollView = GetComponent<ScrollRect>();
		m_LastIndex = 0;
	}
	
	private void Update() {
		var verticalVelocity = Mathf.Abs(m_ScrollView.velocity.y);
		if (verticalVelocity > 5) {
			// The row index is the content offset divided by the row height and truncated, e.g.
			// 250 / 100 gives 2; vertical speeds of 5 or less never reach this.
			var currentIndex = (int)(m_ScrollView.content.anchoredPosition.y / m_RowHeight);
			if (m_LastIndex != currentIndex) {
				m_LastIndex = currentIndex;
				
				@global.panelController.menu.PlayScrollviewSound();
			}
		}
	}
}
