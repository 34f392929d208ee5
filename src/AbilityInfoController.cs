/*
 * Draws three horizontal stat bars (power, spin, accuracy) with percentage labels, and can overlay
 * a second set of "back" bars that preview changed values against a stored baseline. SetLineGraph
 * records the baseline and must run first, because SetBackLine compares every value against the
 * stored fields. Until that first call those fields are zero.
 */
using UnityEngine;

public class AbilityInfoController : MonoBehaviour {

	public UISprite powerLine;
	public UISprite spinLine;
	public UISprite accuracyLine;

	public UISprite backPowerLine;
	public UISprite backSpinLine;
	public UISprite backAccuracyLine;

	public UILabel powerLabel;
	public UILabel spinLabel;
	public UILabel accuracyLabel;
	
	private int oriPower;
	private int oriSpin;
	private int oriAccuracy;

	/// <summary>
	/// Each bar fills value / 100, so 100 is a full bar (75 gives 0.75). The labels go back to
	/// white and the back bars are hidden, which clears any earlier preview.
	/// </summary>
	public void SetLineGraph(int power, int spin, int accuracy)
	{
		oriPower = power;
		oriSpin = spin;
		oriAccuracy = accuracy;
		
		powerLine.fillAmount = oriPower / 100f;
		spinLine.fillAmount = oriSpin / 100f;
		accuracyLine.fillAmount = oriAccuracy / 100f;

		powerLabel.color = spinLabel.color = accuracyLabel.color = Color.white;
		powerLabel.text = power + "%";
		spinLabel.text = spin + "%";
		accuracyLabel.text = accuracy + "%";

		backPowerLine.gameObject.SetActive(false);
		backSpinLine.gameObject.SetActive(false);
		backAccuracyLine.gameObject.SetActive(false);
	}

	/// <summary>
	/// Colors come from two passes. The first pass picks white when the value is unchanged or
	/// higher and red when it is lower. The second pass replaces the color with increaseColor only
	/// when the value is higher. For a baseline of 50, a value of 40 ends red, 50 ends white and 60
	/// ends in the increase color.
	/// </summary>
	public void SetBackLine(int changePower, int changeSpin, int changeAccuracy)
	{
		Color lineColor;
		Color increaseColor;

		lineColor = (changePower >= oriPower) ? Color.white : Color.red;
		powerLabel.color = backPowerLine.color = lineColor;
		
		lineColor = (changeSpin >= oriSpin) ? Color.white : Color.red; 
		spinLabel.color = backSpinLine.color = lineColor;
		
		lineColor = (changeAccuracy >= oriAccuracy) ? Color.white : Color.red; 
		accuracyLabel.color = backAccuracyLine.color = lineColor;

		increaseColor = NGUIMath.HexToColor(0x00C0FFFF);

		lineColor = (changePower <= oriPower) ? powerLabel.color : increaseColor;
		powerLabel.color = backPowerLine.color = lineColor;
		
		lineColor = (changeSpin <= oriSpin) ? spinLabel.color : increaseColor;
		spinLabel.color = backSpinLine.color = lineColor;
		
		lineColor = (changeAccuracy <= oriAccuracy) ? accuracyLabel.color : increaseColor;
		accuracyLabel.color = backAccuracyLine.color = lineColor;

		backPowerLine.fillAmount = changePower / 100f;
		backSpinLine.fillAmount = changeSpin / 100f;
		backAccuracyLine.fillAmount = changeAccuracy / 100f;

		powerLabel.text = changePower + "%";
		spinLabel.text = changeSpin + "%";
		accuracyLabel.text = changeAccuracy + "%";

		// A back bar shows only when its value differs from the baseline, so an unchanged stat
		// shows just its main bar.
		backPowerLine.gameObject.SetActive(changePower != oriPower);
		backSpinLine.gameObject.SetActive(changeSpin != oriSpin);
		backAccuracyLine.gameObject.SetActive(changeAccuracy != oriAccuracy);
	}
}
