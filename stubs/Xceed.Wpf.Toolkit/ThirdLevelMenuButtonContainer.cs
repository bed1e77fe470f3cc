// Stand-in written for this client (only what it uses): the panels that hold the wrappers' menu tiles.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Stacks its ThirdLevelMenuButtonGroupContainer children vertically.
    /// </summary>
    public class ThirdLevelMenuButtonContainer : StackPanel
    {
    }

    /// <summary>
    /// Lays its ThirdLevelMenuButton tiles out in rows that wrap.
    /// </summary>
    public class ThirdLevelMenuButtonGroupContainer : WrapPanel
    {
    }
}
