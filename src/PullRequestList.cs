/*
 * Watches a ScrollRect and raises onRequestContent with a direction when its content nears an
 * edge. Behind fires when the content's bottom edge comes within activeDistance of the viewport
 * bottom. Front fires when the top edge is pulled more than activeDistance below the viewport top.
 * After either one, no further request is raised until Deactive is called.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class PullRequestEvent : UnityEvent<PullRequestList.PullDirection>
{

}

/*
 * ScrollView的副手，当容器后拉到底了，告诉你Pull底了。
 * 记得在Inspector里给onRequestContent添加方法
 * 推荐用法：用作页面分页，请求下一份数据
 *  */
[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class PullRequestList : MonoBehaviour
{
	public enum PullDirection
	{
		Front, Behind
	}

	public PullRequestEvent onRequestContent;
	public float activeDistance = 100;
	private bool _active;

	UnityEngine.UI.ScrollRect scroll
	{
		get
		{
			return GetComponent<UnityEngine.UI.ScrollRect>();
		}
	}

	void Awake()
	{
		scroll.onValueChanged.AddListener(progress =>
		{
			// Content bottom edge in viewport space is the anchor share of the viewport height
			// plus the offset; with anchorMin.y 1, a 500-high viewport and offsetMin.y -480, it is
			// 20, which is above -100, so Behind fires.
			var offset = scroll.content.anchorMin.y * scroll.viewport.rect.height + scroll.content.offsetMin.y;
			// Content top edge is computed the same way; subtracting the viewport height below
			// measures it against the viewport's top.
			var offsetBack = scroll.content.anchorMax.y * scroll.viewport.rect.height + scroll.content.offsetMax.y;

			var contentHeight = scroll.content.rect.height;
			var viewportHeight = scroll.viewport.rect.height;
			// Content shorter than the viewport cannot scroll, so no request is raised.
			if (contentHeight < viewportHeight)
			{
				return;
			}

			// _active stays true after either request, so only one request goes out until Deactive
			// resets it.
			if (!_active && offset > -activeDistance)
			{
				_active = true;
				onRequestContent.Invoke(PullDirection.Behind);
			}

			if (!_active && (offsetBack - viewportHeight < -activeDistance))
			{
				_active = true;
				onRequestContent.Invoke(PullDirection.Front);
			}
			
		});
	}

	/// <summary>
	/// 告诉list，你已经处理完请求了
	/// </summary>
	public void Deactive()
	{
		_active = false;
	}
}
