/*
 * Hands out one full-screen overlay canvas per CanvasType, building it on first request and again
 * whenever the cached one has been destroyed.
 */
using UnityEngine;
using Utils;
using System.Collections.Generic;
using UnityEngine.UI;

public static class CanvasManager
{
	private static Dictionary<CanvasType, Canvas> m_canvases = new Dictionary<CanvasType, Canvas>();

	public static Canvas Get(CanvasType type)
	{
		Canvas ret;
		// Unity's overloaded null check also catches a destroyed canvas, which then gets rebuilt
		// and re-cached.
		if (m_canvases.TryGetValue(type, out ret) && ret != null)
		{
			return ret;
		}
		
		return CreateCanvasOfType(type);
	}

	private static Canvas CreateCanvasOfType(CanvasType type)
	{
		GameObject canvasGo = new GameObject("Canvas " + type.ToString().ToLower());
		Canvas canvas = canvasGo.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvasGo.AddComponent<GraphicRaycaster>();

		RectTransform rect = canvas.transform.GetRectTransform();
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;

		m_canvases[type] = canvas;

		return canvas;
	}
}
