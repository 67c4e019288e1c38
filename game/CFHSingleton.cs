/*
 * Gives each subclass one shared component instance and keeps it across scene loads. The instance
 * is found lazily in the scene, loaded from a Resources prefab named after the type, or built on a
 * new GameObject. Awake records the first instance to wake. The Unity message methods forward to
 * virtual hooks, so subclasses extend them through overrides.
 */
using UnityEngine;

public abstract class CFHSingleton<T> : MonoBehaviour where T : CFHSingleton<T>
{
    private static T m_Instance;
    
    public static T SharedInstance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType( typeof( T ) ) as T;
                if (m_Instance == null)
                {
                    Object prefab = Resources.Load(typeof (T).ToString());
                    
                    if (prefab != null)
                    {
                        GameObject go = Instantiate(prefab) as GameObject;
                        
                        m_Instance = go.GetComponent<T>();
                    }
                }
                if (m_Instance == null)
                {
                    // Init runs only for an instance built here from scratch, not for one found in
                    // the scene or loaded from the prefab.
                    m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    m_Instance.Init();
                }
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        // Later instances leave the first one as the shared instance.
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
        OnAwakeOverride();
    }

    private void Start()
    {
    	OnStartOverride();
    }          
    
    private void Update()
    {
    	OnUpdateOverride ();
    }
    
    private void OnDestroy()
    {
    	OnDestroyOverride();
    }
    
    protected virtual void OnAwakeOverride()
    {
    }
    
    protected virtual void OnStartOverride ()
    {
    }
    
    protected virtual void OnUpdateOverride()
    {
    }
    
    protected virtual void OnDestroyOverride()
    {
    }

    public virtual void Init()
    {
    }
    
    public virtual void Create()
    {
    }
    
    private void OnApplicationQuit()
    {
        // Clearing on quit makes any later getter call search again rather than return the old
        // object.
        m_Instance = null;
    }
}
