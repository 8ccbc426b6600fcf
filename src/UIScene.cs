/*
 * Manages UIAssembly pages that are children of this object, keyed by GameObject name, with a
 * stack of page names as navigation history. Awake registers the children and shows defaultUIPage
 * as the first stack entry. ToPage loads an unregistered page through UIAssemblyCache and pushes
 * it. It then either invokes a matching UIPageTransition or shows the new page and hides the old
 * one, and Back pops the stack and reverses that. onPageTransition reports each change with the
 * old and new page names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(UISceneEventDispatcher))]
public class UIScene : MonoBehaviour
{
    /// <summary>
    /// Signature for an animation between two pages; it receives a TransitOperation whose Complete
    /// sets isDone.
    /// </summary>
    public delegate void TransitAnimation(UIPage from, UIPage to, TransitOperation op);

    public class TransitOperation
    {
        public bool isDone { get; private set; }

        public void Complete()
        {
            isDone = true;
        }
    }

    public enum PageMode
    {
        Single,
        Additive,
        Replace
    }

    [SerializeField]
    private DynamicUIPageCollection[] _dynamicLoadPages = new DynamicUIPageCollection[0];

    /// <summary>
    /// The top entry is currentPageID; the entries beneath it are where Back returns to.
    /// </summary>
    private Stack<string> _pageStack = new Stack<string>();
    private Dictionary<string, UIAssembly> _uiassemblys = new Dictionary<string, UIAssembly>();

    public System.Action onStart;
    public System.Action<string, string> onPageTransition;
    /// <summary>
    /// Static, so one handler receives attachments from every UIScene instance, both in BuildPages
    /// and in AddUI.
    /// </summary>
    public static System.Action<string, UIAssembly> onUIAttached;
    

    public string defaultUIPage = string.Empty;

    void Awake()
    {
        BuildPages();
        var defaultPage = FindUIByName(defaultUIPage);
        // A missing default page logs an error and leaves the stack empty, so currentPageID stays
        // null.
        if (defaultPage == null)
        {
            Debug.LogError("can not find default page");
            return;
        }
        defaultPage.Show();
        _pageStack.Push(defaultPage.name);
    }

    void Start()
    {
        if(onStart != null)
        {
            onStart();
        }
    }

    void BuildPages()
    {
        _uiassemblys.Clear();
        for(int i = 0; i< transform.childCount; i++)
        {
            var ui = transform.GetChild(i).GetComponent<UIAssembly>();
            if(ui != null)
            {
                // Dictionary.Add throws if two children share a name.
                _uiassemblys.Add(ui.name, ui);
            }
        }
        
        // Keys are copied first, so a handler that adds UI through AddUI does not break the
        // enumeration.
        var buff = _uiassemblys.Keys.ToArray();
        foreach(var k in buff)
        {
            if (onUIAttached != null)
            {
                onUIAttached(k, _uiassemblys[k]);
            }
        }
    }

    public bool ContainsUI(string name)
    {
        return _uiassemblys.ContainsKey(name);
    }

    public void ToPage(string pageID)
    {
        ToPage(pageID, PageMode.Single);
    }

    public void ToPageAdditive(string pageID)
    {
        ToPage(pageID, PageMode.Additive);
    }

    /// <summary>
    /// Returns the first non-empty path from the collections, skipping null entries with an error,
    /// or an empty string if none matches; a null array throws.
    /// </summary>
    string FindAssetPath(string name)
    {
        if(_dynamicLoadPages == null)
        {
            throw new Exception("Dynamic Pages is null???");
        }
        foreach (var coll in _dynamicLoadPages)
        {
            if(coll == null)
            {
                Debug.LogError("collection is null! Scene = " + SceneManager.GetActiveScene().name);
                continue;
            }
            var path = coll.FindAssetPath(name);
            if(string.IsNullOrEmpty(path))
            {
                continue;
            }
            return path;
        }
        return string.Empty;
    }

    public void ToPage(string pageID, PageMode mode)
    {
        if(!ContainsUI(pageID))
        {
            var path = FindAssetPath(pageID);
            // A page that is neither registered nor listed in any collection throws instead of
            // navigating.
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("Can not find dynamic Page named:"+pageID +",do you have registered in the scene:" + SceneJumpManager.current + "?");
            }
            UIAssemblyCache.Load(path);
        }

        var oldPage = currentPage;

        // Replace, or a current page marked not pushable, removes the top entry so Back skips it;
        // for example, stack [A, B] with B not pushable becomes [A, C] after ToPage(C).
        if (mode == PageMode.Replace || oldPage.pushable == false)
        {
            _pageStack.Pop();
        }
        _pageStack.Push(pageID);

        var page = currentPage;
        var transitionMgr = GetComponent<UIPageTransition>();

        UIPageTransition.Transition trans = null;
        if(transitionMgr != null)
        {
            trans = transitionMgr.FindTransition(oldPage.name, page.name);
        }

        // A transition found for this pair of pages replaces the default show and hide below
        // entirely.
        if(trans != null)
        {
            trans.onTransition.Invoke();
        }else{
            page.Show();
            if (oldPage != null)
            {
                // Only Single hides the old page; Additive and Replace leave it visible.
                if (mode == PageMode.Single)
                {
                    oldPage.Hide();
                }
            }
        }

        if(onPageTransition != null)
        {
            // oldPage is null when the stack started empty, which is reported as an empty name.
            onPageTransition(oldPage == null ? string.Empty : oldPage.name, page.name);
        }
    }

    public UIPage currentPage
    {
        get
        {
            return FindUIByName(currentPageID) as UIPage;
        }
    }

    public string currentPageID
    {
        get
        {
            if(_pageStack.Count == 0)
                return null;
            return _pageStack.Peek();
        }
    }

    public void Back()
    {
        
        // An empty stack only logs a warning and changes nothing.
        if (_pageStack.Count == 0)
        {
            Debug.LogWarning("No more page");
            return;
        }

        var ui = currentPage;
        _pageStack.Pop();
        // Popping the last entry leaves the stack empty, so there is no page to show and the
        // transition is looked up with an empty target name.
        var newUI = currentPageID == null ? null : currentPage;
        var transitionMgr = GetComponent<UIPageTransition>();

        UIPageTransition.Transition trans = null;
        if(transitionMgr != null)
        {
            trans = transitionMgr.FindTransition(ui.name, newUI == null ? string.Empty : newUI.name);
        }

        if(trans != null)
        {
            trans.onTransition.Invoke();
        }else{
            if(newUI != null)
                newUI.Show();
            ui.Hide();
        }

        if(onPageTransition != null)
        {
            onPageTransition(ui.name, newUI == null? string.Empty : newUI.name);
        }
    }

    public void AddUI(UIAssembly ui)
    {
        // Reparented with worldPositionStays false, so the page keeps its local layout under the
        // scene. A duplicate name is still reparented, but it is not registered or reported.
        ui.transform.SetParent(this.transform, false);
        if (!_uiassemblys.ContainsKey(ui.name))
        {
            _uiassemblys.Add(ui.name, ui);
            if (onUIAttached != null)
            {
                onUIAttached(ui.name, ui);
            }
        }
    }

    public UIAssembly FindUIByName(string name)
    {
        // Unknown names log an error and return null; ShowUIAssembly and HideUIAssembly check for
        // that.
        if (_uiassemblys.ContainsKey(name))
            return _uiassemblys[name];
        Debug.LogError("find ui failed by name :" + name);
        return null;
    }

    public void ShowUIAssembly(string name)
    {
        if(!ContainsUI(name))
        {
            // Here the name goes straight to UIAssemblyCache.Load rather than being resolved
            // through FindAssetPath as in ToPage.
            UIAssemblyCache.Load(name);
        }
        UIAssembly assembly = FindUIByName(name);
        if (assembly==null)
        {
            Debug.LogError("can not find ui assembly :" + name);
            return;
        }
        assembly.Show();
    }

    public void HideUIAssembly(string name)
    {
        UIAssembly assembly = FindUIByName(name);
        if (assembly==null)
        {
            Debug.LogError("can not find ui assembly :" + name);
            return;
        }
        assembly.Hide();
    }
}
