/*
 * Declares a document's licensing calls: get the core license key, add entitlement metadata, and
 * check a feature id's login.
 */
namespace SoftMaxPro.ViewController
{
  using System.Collections.Generic;
  using GALRARIX.Licensing;
  using SoftMaxPro.ViewController.ViewModel.Licensing;

  public interface IDocumentLicense
  {
    string GetCurrentCoreLicenseKey();

    void AddAvailableEntitlements(IEnumerable<SmpLicensingMetadata> metadata);

    bool IsFeatureLoggedIn(int importFeatureId);
  }
}
