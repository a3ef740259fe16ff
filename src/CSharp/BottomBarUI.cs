/*
 * Shows the gameplay score bar on the canvas that CanvasManager hands out for GAMEPLAY. Awake
 * hides that canvas and makes one empty Text child each for points, new points, multiplier and
 * destroy share. The setters only write those texts. Show is the only thing that turns the canvas
 * back on, so the values can be filled in while it is still hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar at the bottom of the game screen: points, new points, the multiplier and the share of the room destroyed.
/// Hidden until Show().
/// </summary>
public class BottomBarUI : MonoBehaviourSingleton<BottomBarUI>
{
	private Canvas m_canvas;
	private Text m_pointsText;
	private Text m_newPointsText;
	private Text m_multiplierText;
	private Text m_destroyPercentageText;

	private void Awake()
	{
		// The canvas stays off until Show(), so Report in the example prints no bar before then.
		m_canvas = CanvasManager.Get(CanvasType.GAMEPLAY);
		m_canvas.enabled = false;

		m_pointsText = CreateText("points");
		m_newPointsText = CreateText("newPoints");
		m_multiplierText = CreateText("multiplier");
		m_destroyPercentageText = CreateText("destroyPercentage");
	}

	private Text CreateText(string textName)
	{
		GameObject textGo = new GameObject(textName);
		// The texts are children of the canvas transform, which is how Report finds them in child
		// order: points, newPoints, multiplier, destroyPercentage.
		textGo.transform.parent = m_canvas.transform;
		return textGo.AddComponent<Text>();
	}

	public void Show()
	{
		m_canvas.enabled = true;
	}

	public void SetPoints(int points)
	{
		m_pointsText.text = points.ToString();
	}

	public void NewPoints(int points)
	{
		m_newPointsText.text = "+" + points;
	}

	public void ClearNewPoints()
	{
		// An empty text drops out of Report's bar, because Report skips empty strings.
		m_newPointsText.text = string.Empty;
	}

	public void SetMultiplier(int multiplier)
	{
		m_multiplierText.text = "x" + multiplier;
	}

	public void SetDestroyPercentage(float percentage)
	{
		// A share from 0 to 1 becomes a whole percent, for example 0.456 gives 45.6, which rounds
		// to 46 and shows as "46%".
		m_destroyPercentageText.text = Mathf.RoundToInt(percentage * 100f) + "%";
	}
}
