using UnityEngine;
using System;

/// <summary>
/// Slides a shine to the right at 400 units per second for length units, then snaps it back and
/// waits a random pause: 15–50 s for market buttons, otherwise 20–120 s. Init records the start x
/// and a first pause of 5–30 s, so it must run before the Think calls.
/// </summary>
public class UIButtonShine : MonoBehaviour {
	public float length;
	public Boolean isMarket;
	
	private float startX;
	private float time = 0;
	
	public void Init() {
		startX = transform.position.x;
		float pause = UnityEngine.Random.Range(5.0f, 30.0f);
		time = Time.time + pause;
	}
	
	public void Think() {
		if (time < Time.time) {
			float pos = transform.position.x + (400 * Time.deltaTime);
			transform.position = new Vector2(pos, transform.position.y);
			if (pos >= startX + length) {
				time = Time.time + (isMarket ? UnityEngine.Random.Range(15.0f, 50.0f) : UnityEngine.Random.Range(20.0f, 120.0f));
				transform.position = new Vector2(startX, transform.position.y);
			}
		}
	}
}
