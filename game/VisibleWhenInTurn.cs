/*
 * Each frame, shows target only while GameBoardScene.turn equals turn, or only while it differs
 * when negate is set.
 */
using UnityEngine;

public class VisibleWhenInTurn : MonoBehaviour {

	public bool negate;
	public PlayerTurn turn;

	public GameObject target;
	
	// Update is called once per frame
	void Update () {
		if(this.target != null) {
			if(this.negate) {
				this.target.SetActive(GameBoardScene.turn != this.turn);
			} else {
				this.target.SetActive(GameBoardScene.turn == this.turn);
			}
		}
	}
}
