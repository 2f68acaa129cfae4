// Stand-in for the Office ribbon interfaces (Microsoft.Office.Core): what Excel hands an add-in's
// ribbon callbacks, and what an add-in hands Excel for its ribbon.
namespace Microsoft.Office.Core
{
    public interface IRibbonControl
    {
        object Context { get; }
        string Id { get; }
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The control object Excel passes to a callback: its id and the window it is in.</summary>
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public object Context { get; private set; }
        public string Id { get; private set; }
    }
}
