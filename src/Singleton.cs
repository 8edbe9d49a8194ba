/// <summary>
/// XCore单例模式基类，适用于非继承MonoBehaviour的类
/// </summary>
public class Singleton<T> where T : new ()
{
    private static T ms_instance;

    public static T Instance
    {
        get
        {
            // Created on first access, then the same object is returned by every later call.
            if (ms_instance == null)
            {
                // Creation is not locked across threads.
                ms_instance = new T();
            }
            return ms_instance;
        }
    }

    public virtual void Initialize()
    {
    }

    public virtual void UnInitialize()
    {

    }
}
