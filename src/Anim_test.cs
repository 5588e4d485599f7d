using UnityEngine;
public class Anim_test : MonoBehaviour {
	
	public Animator animator;
	public float InputTurn;
	public float InputForward;
	// Use this for initialization
	void Start () {
		// This replaces any inspector-assigned animator with the one on this object. Both axes
		// range from -1 to 1.
		animator = this.gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		InputForward = Input.GetAxis("Vertical");
		InputTurn = Input.GetAxis("Horizontal");
		animator.SetFloat("Forward", InputForward);
		animator.SetFloat("Turn", InputTurn);

	}
}
