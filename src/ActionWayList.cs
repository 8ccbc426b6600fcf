/*
 * Serializable wrapper over a list of ActionWays; ActionSelector uses GetWay by index and
 * FindWayByName by name to resolve a selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
// action的分支列表
public class ActionWayList {

    [SerializeField]
    private List<ActionWay> _actionWays;

    public void AddNewActionWay()
    {
        _actionWays.Add(new ActionWay());
    }

    public int Count
    {
        get
        {
            return _actionWays.Count;
        }
    }

    public ActionWay GetWay(int index)
    {
        // Indexes the List directly, so an out-of-range index throws ArgumentOutOfRangeException.
        return _actionWays[index];
    }

    public void RemoveAt(int index)
    {
        _actionWays.RemoveAt(index);
    }

    public ActionWay FindWayByName(string name)
    {
        // Returns the first way whose name matches, so with duplicate names the later ways are
        // never found; null when none matches.
        for (int i = 0; i < _actionWays.Count; i++)
        {
            if (_actionWays[i].name == name)
                return _actionWays[i];
        }

        return null;
    }
}
