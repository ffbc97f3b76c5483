using Xamarin.Forms;

namespace MineTra.Controls
{
    /// <summary>
    /// Label whose web addresses, e-mail addresses and phone numbers HtmlLabelRenderer makes
    /// clickable.
    /// </summary>
    public class HtmlLabel : Label
    {
    }
}
