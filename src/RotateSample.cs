using UnityEngine;

public class RotateSample : MonoBehaviour {
	void Start () {
		//Rotate an object to a world position of 30 on its local x axis (transform.Rotate(30, 0, 0, Space.World);)
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(30, 0, 0), "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
