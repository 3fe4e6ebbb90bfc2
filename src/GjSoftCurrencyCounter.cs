/*
 * Shows the coin count on a label. When a new value is set, it counts from the last settled value
 * to the target over two seconds of unscaled time and plays a scale pop. Start seeds both values
 * from the save game.
 */
using System.Collections;
using UnityEngine;

public class GjSoftCurrencyCounter : MonoBehaviour 
{
    private TweenScale mTweenScale;
    private UILabel mLabel;
    private int mCurrentValue;
    private int mTargetValue;

	void Start()
	{
        mLabel = GetComponent<UILabel>();
        mTweenScale = GetComponent<TweenScale>();
        mCurrentValue = GjGameProgressManager.saveGame.coins;
        mTargetValue = mCurrentValue;
        mLabel.text = mCurrentValue.ToString();
    }

    public void SetValue(int value)
    {
        // Repeated calls with the same target do not restart the animation.
        if (mTargetValue != value)
        {
            mTargetValue = value;
            if (mCurrentValue != mTargetValue)
            {
                // A new target interrupts any running count. mCurrentValue only changes when a
                // count finishes, so the restart begins from the last finished value rather than
                // the digits on screen.
                StopAllCoroutines();
                StartCoroutine(DoValueAnim(value));
            }
        }
    }

    private IEnumerator DoValueAnim(int targetValue)
    {
        float perc = 0f;
        float currentTime = 0f;
        float cv = mCurrentValue;
        float tv = targetValue;

        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();

        while (perc < 1f)
        {
            currentTime += Time.unscaledDeltaTime;
            // Dividing by 2 makes the count last two seconds; for example, 100 to 200 shows 150
            // after one second.
            perc = currentTime / 2;
            mLabel.text = ((int)Mathf.Lerp(cv, tv, perc)).ToString();
            yield return null;
        }

        mLabel.text = targetValue.ToString();
        mCurrentValue = targetValue;
    }
}
