using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Helpers
{
    /// <summary>
    /// XAML lookup of a resource string: {Localize:Translate Key} or {Localize:Translate Text=Key}.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return (Text ?? "").Localize();
        }
    }
}
