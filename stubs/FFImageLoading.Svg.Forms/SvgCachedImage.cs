// Stand-in for FFImageLoading.Svg.Forms (not served by any package registry): it is a renderer, so the
// control only holds what the page gives it (Source, Transformations, Aspect) for the host to show.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// An SVG image view. Xamarin.Forms turns a "resource://Assembly.Folder.name.svg" text (XAML or
    /// binding) into a UriImageSource; its Uri.OriginalString keeps the resource name's case.
    /// </summary>
    public class SvgCachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(SvgCachedImage));

        public static readonly BindableProperty TransformationsProperty =
            BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(SvgCachedImage),
                defaultValueCreator: _ => new List<ITransformation>());

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(SvgCachedImage), Aspect.AspectFit);

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }
    }
}
