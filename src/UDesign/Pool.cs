/*
 * Generic pool that hands out elements from a free list and asks onRequestNewElement for a new one
 * when the list is empty. Handed-out elements are tracked in a busy set, so Recycle rejects
 * elements it did not hand out and ones returned twice. Optional callbacks run on each allocation
 * and recycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UDesign
{
	/// <summary>
	/// 很简陋的对象池设计
	/// 可以用作Object Pool, Unit Manager等
	/// </summary>
	public class Pool<T>
	{
		public Func<T> onRequestNewElement;
		public Action<T> onElementRecycled;
		public Action<T> onElementAllocate;

		List<T> _freeElements = new List<T>();
		HashSet<T> _busySet = new HashSet<T>();

		public T allocate()
		{
			T t = default(T);
			// With no free element, the factory result is used directly; the next branch is then
			// skipped because the free list is still empty.
			if (_freeElements.Count == 0)
			{
				t = onRequestNewElement();
			}

			if (_freeElements.Count > 0)
			{
				t = _freeElements[0];
				_freeElements.RemoveAt(0);
			}
			_busySet.Add(t);

			if (onElementAllocate != null)
			{
				onElementAllocate(t);
			}

			return t;
		}

		/// <summary>
		/// 回收元素，特别注意，必须这个元素是由这个池创建的。杜绝自己创建然后回收。
		/// </summary>
		/// <param name="e">E.</param>
		public void Recycle(T e)
		{
			if (!_busySet.Contains(e))
				throw new Exception("This element is not belong to this pool, or it has been recycled.");

			_busySet.Remove(e);
			_freeElements.Add(e);
			if (onElementRecycled != null)
			{
				onElementRecycled(e);
			}
		}

		/// <summary>
		/// 回收所有元素
		/// </summary>
		public void RecycleAll()
		{
			// Every busy element returns to the free list and gets the recycle callback before the
			// set is cleared.
			foreach (var t in _busySet)
			{
				_freeElements.Add(t);
				if (onElementRecycled != null)
				{
					onElementRecycled(t);
				}
			}
			_busySet.Clear();
		}
	}
}
