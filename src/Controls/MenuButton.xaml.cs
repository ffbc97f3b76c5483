/*
 * Swaps the button's background between two app-resource colours, the pressed one while a touch is
 * down and the normal one on release, then passes each touch event on to the base control.
 */
using Prism;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Controls
{
    public partial class MenuButton : ContentViewControl
    {
        Color m_BackGroundColor;
        Color m_PressedBackGroundColor;

        public MenuButton()
        {
            // Both colours are read once here, so later changes to these app resources don't reach
            // an existing button.
            m_BackGroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["MenuButtonColor"];
            m_PressedBackGroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["MenuButtonPressedColor"];

            this.InitializeComponent();
        }

        public override void OnTouchDown()
        {
            Background = m_PressedBackGroundColor;
            base.OnTouchDown();
        }

        public override void OnTouchUp(bool isCancelled = false)
        {
            // Restores the normal colour on every release, cancelled or not.
            Background = m_BackGroundColor;
            base.OnTouchUp(false);
        }
    } 
}
