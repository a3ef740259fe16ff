/*
 * Cycles an Animator through random idle hand poses, each held for a random span from
 * poseDuration, and holds a shoot pose between StartShootPose and EndShootPose.
 */
using UnityEngine;
using Utils;

public class PlayerAnimatorBehaviour : MonoBehaviour
{
	public Animator animator;
	public MinMax poseDuration = new MinMax(2f, 4f);
	public int poseCount = 3;

	private float nextChangeTime;

	private void Awake()
	{
		ChangePose();
	}

	private void Update()
	{
		if(Time.time > nextChangeTime)
		{
			ChangePose();
		}
	}

	private void ChangePose()
	{
		nextChangeTime = Time.time + poseDuration.Random();

		int currentPoseNumber = animator.GetInteger("poseNumber");      
		int newPoseNumber;

		do
		{
			newPoseNumber = Random.Range(0, poseCount);
		}
		while(newPoseNumber == currentPoseNumber && poseCount > 1);
		animator.SetInteger("poseNumber",newPoseNumber);

		animator.SetTrigger("changePose");
	}

	public void StartShootPose()
	{
		animator.SetBool("shootBlock", true);
		animator.SetTrigger("shoot");
	}

	public void EndShootPose()
	{
		animator.SetBool("shootBlock", false);
		ChangePose();
	}
}
