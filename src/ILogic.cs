/// <summary>
/// The game logic's type, as Main.Logic holds it.
/// </summary>
public interface ILogic
{
}
