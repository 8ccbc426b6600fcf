/*
 * Lets inspector UnityEvents fire a global event by name through the GameEventManager singleton.
 */
using UnityEngine;
using UnityEngine.Events;

// 事件触发者组件
// 通过触发事件来触发一个全局的事件
public class GameEventFirer : MonoBehaviour {

    //事件触发
    public void Fire(string eventName)
    {
        GameEventManager.Singleton.Fire(eventName);
    }
}
