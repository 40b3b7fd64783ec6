using UnityEngine;

public class AnimTest : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        GetComponent<Animator>().SetInteger("Action", 1);
        GetComponent<Animator>().SetFloat("AnimSpeed", 0.8f);
    }
	
	// Update is called once per frame
	void Update () {

        // The animator returns to Idle once the reversed action's normalizedTime falls to 0.1 while
        // AnimSpeed is negative.
        if (IsAnimationRewindedToStart() && IsActionPlayingBackward())
        {
            GetComponent<Animator>().speed = 1.0f;
            GetComponent<Animator>().CrossFade("Base Layer.Idle", 0.2f);
            GetComponent<Animator>().SetFloat("AnimSpeed", 0.8f);
        }
    }

    public bool IsAnimationRewindedToStart() {
        AnimatorStateInfo animState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        Debug.Log(animState.normalizedTime + " " + animState.length);
        return animState.normalizedTime <= 0.1f;
    }

    public bool IsActionPlayingBackward() {
        return GetComponent<Animator>().GetFloat("AnimSpeed") < 0;
    }

    public void AnimEvent_HitStart() {

        Debug.Log("AnimEvent_HitStart");
        // A negative AnimSpeed marks reverse playback; Update checks for it and resets the value
        // to 0.8.
        GetComponent<Animator>().SetFloat("AnimSpeed", -0.3f);
    }
}
