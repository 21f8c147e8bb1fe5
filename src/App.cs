namespace RtspPlayer
{
    public partial class App : System.Windows.Application
    {
    }
}
