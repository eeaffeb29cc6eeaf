/*
 * Declares the per-user storage contract for settings, sessions, recent and favorite items,
 * experiment templates, labware, devices, and acquisitions with their images, previews and
 * analysis files. Every member except GetSessions takes a user or settings id first. Acquisition
 * data is also keyed by a session Guid and an acquisition token id, and image data by an image id
 * or an image number below that. Members that take an ImageDestinationType use it to choose the
 * acquisition or the analysis folder structure, as that enum's comments describe.
 */
using System.Collections.Generic;
using DalsaDex.Shared.Messages.Image;
using DalsaDex.Shared.Models.Analysis;
using DalsaDex.Shared.Models.Experiment;
using DalsaDex.Shared.Models.ExperimentTemplate;
using DalsaDex.Shared.Models.Image;
using DalsaDex.Shared.Models.Labware;
using DalsaDex.Shared.Models.User;

namespace DalsaDex.Shared.Interfaces.User
{
  using System;


  public interface IUserSettingsRepository
  {
    /// <summary>
    /// T can be any SettingsModel subtype the caller chooses. The key is a plain id string, not
    /// named as a user id like the other members.
    /// </summary>
    T GetUserSettings<T>(string id)
      where T : SettingsModel;

    void SetUserSettings<T>(string id, T settings)
      where T : SettingsModel;

    void RemoveSettings(string id);

    /// <summary>
    /// Takes no id at all, so its signature does not limit it to one user.
    /// </summary>
    IEnumerable<SessionModel> GetSessions();

    /// <summary>
    /// The session id is a string here, while the acquisition members take the session as a Guid.
    /// </summary>
    void DeleteSession(string userId, string sessionId);

    void AddRecentExperimentTemplate(string userId, RecentModel template);

    void RemoveRecentExperimentTemplates(string userId, string[] templateIds);

    IList<RecentModel> GetRecentExperimentTemplate(string userId);

    IEnumerable<ExperimentTemplateRep> GetExperimentTemplates(string userId);

    /// <summary>
    /// Lists return ExperimentTemplateRep items, but a single fetch returns ExperimentTemplateBase.
    /// </summary>
    ExperimentTemplateBase GetExperimentTemplate(string userId, string templateId);

    /// <summary>
    /// Returns an ExperimentTemplateRep instead of void.
    /// </summary>
    ExperimentTemplateRep SaveExperimentTemplate(string userId, ExperimentTemplateRep template);

    void DeleteExperimentTemplate(string userId, string templatId);

    void SaveRecentLabware(string userId, RecentLabware labware);

    void RemoveRecentLabware(string userId, string labware);

    /// <summary>
    /// Looks up labware by category (plate or slide) and by section counts on X and Y. The counts
    /// are unsigned, so they cannot be negative.
    /// </summary>
    RecentLabware GetRecentLabware(string userId, LabwareCategory type, uint sectionsX, uint sectionsY);

    /// <summary>
    /// Reports its outcome as a bool. capturingMode is a plain int, not an enum.
    /// </summary>
    bool RefreshAcquisitionImage(string userId, Guid sessionId, string acquisitionTokenId, ImageModel image, int capturingMode, ImageDestinationType imageDestination);

    void CreateAcquisition(string userId, Guid session, string tokenId, AcquisitionRep template);
    
    /// <summary>
    /// Has the same parameters as CreateAcquisition and works on the same user, session and token
    /// key.
    /// </summary>
    void SynchronizeAcquisition(string userId, Guid session, string tokenId, AcquisitionRep template);

    AcquisitionRep GetAcquisition(string userId, Guid session, string tokenId);

    void DeleteAcquisition(string userId, Guid session, string tokenId);

    void DeleteAcquisitionImageFiles(string userId, Guid session, string tokenId, string imageId, ImageDestinationType imageDestination);

    bool SaveImage(string userId, Guid sessionId, SaveImagesToFile model, ImageDestinationType imageDestination);

    /// <summary>
    /// Addresses one image number and channel name inside an image id of an acquisition.
    /// </summary>
    byte[] GetImage(string userId, Guid sessionId, string acquisitionTokenId, string imageId, int imageNumber, string channelName, ImageDestinationType imageDestination);

    void SavePreview(string userId, Guid sessionId, string acquisitionTokenId, string imageId, byte[] image, ImageDestinationType imageDestination);
    
    byte[] GetPreview(string userId, Guid sessionId, string acquisitionTokenId, string imageId, ImageDestinationType imageDestination);
    
    void SetFavoriteExperimentTemplate(string userId, bool favorite, string template);
    
    /// <summary>
    /// Takes a whole collection, unlike the single-template toggle above.
    /// </summary>
    void SetFavoriteExperimentTemplates(string userId, ICollection<string> templates);

    void SetFavoriteExperiment(string userId, bool favorite, string experiment);

    void SetFavoriteAnalysis(string userId, bool favorite, string analysis);
    
    /// <summary>
    /// analysis defaults to null, so callers may pass only an experiment.
    /// </summary>
    void SetRecentExperiment(string userId, string experiment, string analysis = null);
    
    ICollection<string> GetFavoriteExperimentTemplates(string userId);

    void SetPrefferedDevice(string userId, string deviceAddress);

    void AddDevice(string userId, string deviceAddress);

    void RemoveDevice(string userId, string deviceAddress);

    IEnumerable<string> GetDevices(string userId);

    void SaveAnalysisDataFile(string userId, Guid sessionId, string tokenId, int imageNumber, string data);

    string ReadAnalysisDataFile(string userId, Guid sessionId, string tokenId, int imageNumber);

    void SaveCellImagesFile(string userId, Guid sessionId, string tokenId, int imageNumber, byte[] data);

    void SaveCellInfoFile(string userId, Guid sessionId, string tokenId, int imageNumber, string data);

    byte[] GetCellImages(string userId, Guid session, string tokenId, int imageNumber);

    IEnumerable<CellImageMeta> GetCellsMeta(string userId, Guid session, string tokenId, int imageNumber);

    /// <summary>
    /// cellIdx selects one cell within the given image number of an acquisition.
    /// </summary>
    IEnumerable<TestAnalysisCellInfo> GetCellSourceInfo(string userId, Guid session, string tokenId, int imageNumber, int cellIdx);

  }
}
