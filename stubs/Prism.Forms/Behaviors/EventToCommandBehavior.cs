// Stand-in for Prism.Forms: runs a command when an event of the element fires.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    /// <summary>
    /// Attached to an element, runs Command with the event's arguments as parameter each time
    /// the element's event EventName fires, if the command can execute. It binds against the
    /// element's BindingContext.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// The name of the element's event.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        /// <summary>
        /// The command to run.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private EventInfo m_EventInfo;
        private Delegate m_Handler;

        /// <summary>
        /// The name of the element's event.
        /// </summary>
        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        /// <summary>
        /// The command to run.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Takes the element's BindingContext and handles its event.
        /// </summary>
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            m_EventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            if (m_EventInfo == null)
            {
                throw new ArgumentException($"{bindable.GetType().Name} has no event '{EventName}'.");
            }
            var method = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            m_Handler = Delegate.CreateDelegate(m_EventInfo.EventHandlerType, this, method);
            m_EventInfo.AddEventHandler(bindable, m_Handler);
        }

        /// <summary>
        /// Stops handling the element's event.
        /// </summary>
        protected override void OnDetachingFrom(VisualElement bindable)
        {
            m_EventInfo.RemoveEventHandler(bindable, m_Handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            if (Command != null && Command.CanExecute(e))
            {
                Command.Execute(e);
            }
        }
    }
}
