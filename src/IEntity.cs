public delegate void PropertyCallback(long object_id, string prop_name, object old_value, object new_value, bool init);

/// <summary>
/// A game object with named properties; the game hands it to UILabelParse.
/// </summary>
public interface IEntity
{
    string GetProperty(string type, string name, string default_value);
    void AddPropertyCallBack(string name, PropertyCallback callback);
    void RemovePropertyCallBack(string name, PropertyCallback callback);
}
