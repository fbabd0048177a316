/*
 * A lazily created singleton holder: instance and GetInstance build a T on first access.
 * DestroyInstance calls Dispose, when T derives from TSingleton<T>, and then clears the slot, so
 * the next access creates a fresh instance.
 */
using UnityEngine;


public class TSingleton<T> where T : class, new()
{
    /** 单例对象 */
    static T s_instance = default(T);

    public TSingleton() { }

    public static T instance
    {
        get
        {
            if (TSingleton<T>.s_instance == null)
                CreateInstance();

            return TSingleton<T>.s_instance;
        }
    }

    /** 创建单例对象 */
    public static void CreateInstance()
    {
        if (TSingleton<T>.s_instance == null)
        {
            TSingleton<T>.s_instance = new T();

            // Init runs only when T derives from TSingleton<T>; other class types are created
            // without it.
            if (TSingleton<T>.s_instance is TSingleton<T>)
                (TSingleton<T>.s_instance as TSingleton<T>).Init();
        }
    }

    /** 销毁单例对象 */
    public static void DestroyInstance()
    {
        if (TSingleton<T>.s_instance != null)
        {
            if (TSingleton<T>.s_instance is TSingleton<T>)
                (TSingleton<T>.s_instance as TSingleton<T>).Dispose();
            TSingleton<T>.s_instance = default(T);
        }
    }

    /** 返回单例对象 */
    public static T GetInstance()
    {
        if (TSingleton<T>.s_instance == null)
            CreateInstance();
        return TSingleton<T>.s_instance;
    }

    /// <summary>
    /// 是否存在实例
    /// </summary>
    public static bool HasInstance()
    {
        return TSingleton<T>.s_instance != null;
    }

    /** 初始化单例对象 */
    public virtual void Init()
    {

    }

    /// <summary>
    /// Nothing here calls Update; whoever holds the instance must drive it.
    /// </summary>
    public virtual void Update(float deltaTime)
    {

    }

    public virtual void Dispose()
    {

    }
}
