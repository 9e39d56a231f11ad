namespace PlatformServices
{
}
