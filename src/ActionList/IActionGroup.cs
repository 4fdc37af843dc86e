namespace ActionList
{
    // A group of actions (a sequence or a set): it runs as one action and can be added to.
    public interface IActionGroup : IAction, IActionCollection
    {
    }
}
