// Stand-in for the YoutubeExtractor library, which is not served: BaseGameGroupController imports the
// namespace and calls nothing in it.
namespace YoutubeExtractor
{
    internal class VideoInfo { }
}
