/*
 * Eases the Animator's Pose float toward random 0–1 targets, rechosen after random MinTime–MaxTime
 * delays.
 */
using UnityEngine;

public class RobinPoseSwitcher : MonoBehaviour {
	float timer = 0;
	public float MinTime = 0.5f;
	public float MaxTime = 2f;
	private Animator animator;
	private float pose = 0;
	private float pose_target = 0;
	public float PoseInterpolation = 0.5f;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();	
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if(timer <= 0){
			timer = Random.Range(MinTime,MaxTime);
			pose_target = Random.Range(0f,1f);
		}
		// Closes a fixed fraction of the gap per frame: at 0.5, pose goes 0, 0.5, 0.75 toward 1.
		pose = Mathf.Lerp(pose,pose_target,PoseInterpolation );
		animator.SetFloat("Pose",pose);
	}
}
