/*
 * Advances the tutorial when any collider enters this trigger. The trigger's own object name picks
 * which target was reached, and the shared NewGuideMgr step moves on only if it is at the matching
 * step.
 */
using UnityEngine;

public class NewGuideTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	private void OnTriggerEnter(Collider other)
	{
		Debug.LogError("OnTriggerEnter:" + other.gameObject.name + " " + this.gameObject.name);
		if (this.gameObject.name == "NewGuide_HideMoveTarget") {
			Debug.LogError ("Reached NewGuide_HideMoveTarget");
			// Checking the current step first means entering again later leaves the guide where it
			// is.
			if( NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.HideMove) {
				NewGuideMgr.GetInstance().SetGuideStep(NewGuideMgr.GuideStep.HideLock);
			}
		} 
		else if (this.gameObject.name == "NewGuide_TaggerMoveTarget") {
			Debug.LogError ("Reached TaggerMoveTarget");
			if( NewGuideMgr.m_eGuideStep == NewGuideMgr.GuideStep.TaggerMove) {
				NewGuideMgr.GetInstance().SetGuideStep(NewGuideMgr.GuideStep.TaggerPickWrong);
			}
		}
        else if (this.gameObject.name == "NewGuide_PickRightPos")
        {
            // This target only logs and sets no step.
            Debug.LogError("Reached NewGuide_PickRightPos");
        }
	}

}
