/// <summary>
/// A UI view, as UILostHpFormTarget.InitData takes it.
/// </summary>
public interface IGUIView
{
}
