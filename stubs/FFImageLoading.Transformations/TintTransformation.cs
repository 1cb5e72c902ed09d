// Stand-in for FFImageLoading.Transformations' TintTransformation and the ITransformation contract
// (FFImageLoading.Work in the real library): a transformation only describes itself here; the host
// shows it beside the image it belongs to.
namespace FFImageLoading.Work
{
    /// <summary>
    /// An image transformation; Key says what it does.
    /// </summary>
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Tints the image with HexColor (EnableSolidColor: every visible pixel takes the colour).
    /// </summary>
    public class TintTransformation : FFImageLoading.Work.ITransformation
    {
        public string HexColor { get; set; }

        public bool EnableSolidColor { get; set; }

        public string Key => $"tint {HexColor}{(EnableSolidColor ? " solid" : string.Empty)}";
    }
}
