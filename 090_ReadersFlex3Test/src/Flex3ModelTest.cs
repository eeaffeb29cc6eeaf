/*
 * Checks that a newly built Flex3Model reports the name "Flexstation III", on platforms other than
 * Mono.
 */
using NUnit.Framework;
using SoftMaxPro.ReadersFlex3;

namespace ReadersFlex3_Test
{
  [TestFixture]
  [Platform(Exclude = "Mono", Reason = "Flex3Model needs WPF (PresentationFramework) at run time")]
  public class Flex3ModelTest
  {
    Flex3Model model;

    [SetUp]
    public void Setup()
    {
      model = new Flex3Model();
    }

    [Test]
    public void Test_ModelName()
    {
      Assert.AreEqual("Flexstation III", model.GetName());
    }
  }
}
