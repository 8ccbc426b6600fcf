using UnityEngine;


public class TransformUtilExt
{
	/// <summary>
	/// 计算目标点相对于某个RectTransform的LocalPosition
	/// 先转换为ScreenPoint，再转换为LocalPoint
	/// </summary>
	/// <returns>The local position in rect.</returns>
	/// <param name="target">Target.</param>
	/// <param name="rect">Rect.</param>
	public static Vector2 CalculateLocalPositionInRect(RectTransform target, RectTransform rect)
	{
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, target.position);
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, Camera.main, out localPoint);
		return localPoint;
	}
}
