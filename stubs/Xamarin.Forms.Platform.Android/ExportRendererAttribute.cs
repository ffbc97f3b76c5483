// Stand-in for Xamarin.Forms.Platform.Android: ExportRendererAttribute, which names the renderer of an element type.
using System;

namespace Xamarin.Forms
{
    /// <summary>
    /// Registers a renderer (handler) for an element type; Forms.Init registers every one it finds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        /// <summary>
        /// The renderer type for the element type.
        /// </summary>
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
