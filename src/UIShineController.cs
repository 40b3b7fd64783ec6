/*
 * Initialises every assigned button shine once at start, then calls Think on each of them every
 * frame.
 */
using UnityEngine;

public class UIShineController : MonoBehaviour {

    public UIButtonShine[] buttons;

    void Start() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].Init();
        }
    }

    void Update() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].Think();
        }
    }
}
