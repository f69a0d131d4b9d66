using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag input that hands the pointer's screen position to the level handler.
/// </summary>
public class EventHandler : MonoBehaviour, IEndDragHandler, IDragHandler {

	public GameObject controller;
	private LevelHandler lh;

	private Vector2 currentPt; 

	// Use this for initialization
	void Start () {
		if(controller){
			lh = controller.GetComponent<LevelHandler>();
		}
	}
	
	//Do this when dragging
	public void OnDrag(PointerEventData eventData) {
		// A screen position in pixels, not a local one; LevelHandler has to convert it itself.
		currentPt = eventData.position;
		if(lh){
			lh.selectTarget(currentPt);
		}
	}

	//Do this when the drag ends
	public void OnEndDrag(PointerEventData eventData) {
		if(lh){
			// Clears the selection when the drag ends, so no target stays selected after release.
			lh.resetTarget();
		}
	}

}
