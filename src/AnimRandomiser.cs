/*
 * Randomises animator parameters each time a state is entered, either choosing a variant or
 * setting random playback values.
 */
using UnityEngine;

public class AnimRandomiser : StateMachineBehaviour {

	[SerializeField] int numVariants;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		var typer = animator.GetComponent<AnimBGTyper>();
		if(numVariants > 0)
		{
			if(GjGameManager.Instance.animBGManager.CanSpawn(typer.animBGType)) {
				// Integer Range excludes the maximum, so this yields 0 to numVariants-1.
				int rand = Random.Range(0, numVariants);
				animator.SetInteger("Variant", rand);
			}
		}
		else
		{
			animator.SetFloat("Random", Random.Range(0.0f, 1.0f));
			animator.SetFloat("RandoSpeed", Random.Range(0.5f, 2.0f));
		}
	}
}
