/*
 * A named branch that ActionSelector can pick; Play runs the action on the target, then invokes
 * onStartPlay, skipping whichever is null.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
// action selct可以选择的分支
public class ActionWay {

    // 分支名字
    public string name;

    public BaseAction action;
    public UnityEvent onStartPlay;

    public void Play(GameObject target)
    {
        if (action != null)
            action.Play(target);

        if (onStartPlay != null)
            onStartPlay.Invoke();
    }
}
