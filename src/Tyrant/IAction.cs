namespace Tyrant
{
    /// <summary>
    /// Something a component does when told to.
    /// </summary>
    public interface IAction
    {
        void Execute();
    }
}
