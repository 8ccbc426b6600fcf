/*
 * Plays one ActionWay from the serialized list on this GameObject. Select or SelectDefault starts
 * a coroutine that passes onStartSelect an ActionSelectOp named after the way at that index. The
 * handler may rename, hold or cancel it before the way is looked up by name and played.
 */
using UnityEngine;
using System;
using System.Collections;

// 多个分支中选择一个
[AddComponentMenu("Action/Selector")]
public class ActionSelector : MonoBehaviour {

    public Action<ActionSelectOp> onStartSelect;

    public int defaultActionIndex = 0;

    [SerializeField]
    private ActionWayList _wayList;
    public void SelectDefault()
    {
        StartCoroutine(_StartSelect(defaultActionIndex));
    }

    public void Select(int index)
    {
        StartCoroutine(_StartSelect(index));
    }

    public ActionWayList wayList
    {
        get
        {
            return _wayList;
        }
    }

    private IEnumerator _StartSelect(int index)
    {
        var op = new ActionSelectOp();
        op.selectName = _wayList.GetWay(index).name;

        if (onStartSelect != null)
            onStartSelect(op);
        
        // keepWaiting is read only once, right after the callback, so a handler has to call Wait
        // inside onStartSelect to hold the selection until Pulse or Cancel.
        if (op.keepWaiting)
            yield return op;

        if (op.isCanceled)
            yield break;

        var way = _wayList.FindWayByName(op.selectName);
        way.Play(gameObject);
    }
}

public class ActionSelectOp : UIActionOp
{
    public string selectName;
}
