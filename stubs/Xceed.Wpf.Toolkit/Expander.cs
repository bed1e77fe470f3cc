// Stand-in written for this client (only what it uses): the root type of Website/SeoSetting.xaml.
namespace Xceed.Wpf.Toolkit
{
    public class Expander : System.Windows.Controls.Expander
    {
    }
}
