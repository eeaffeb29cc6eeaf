using System.Windows;

namespace ReadersFlex3SampleApp
{
  public partial class App : Application
  {
  }
}
