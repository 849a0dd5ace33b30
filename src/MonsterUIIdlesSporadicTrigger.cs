/*
 * While its animator state is active, fires IdleSporadicTrigger each time a random wait of 7 to 10
 * seconds runs out. The wait is drawn once on entering the state and reused after each firing,
 * since only the elapsed time resets.
 */
using UnityEngine;

public class MonsterUIIdlesSporadicTrigger : StateMachineBehaviour
{
	private float ElapsedTime { get; set; }
	private float MaxTime { get; set; }
	
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		ElapsedTime = 0.0f;
		// Float Random.Range includes both ends, so waits of exactly 7 or 10 seconds are possible.
		MaxTime = UnityEngine.Random.Range(7.0f, 10.0f);
	}
	
	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		ElapsedTime += Time.deltaTime;
		if (ElapsedTime >= MaxTime)
		{
			animator.SetTrigger("IdleSporadicTrigger");
			ElapsedTime = 0.0f;
		}
	}
}
