/*
 * Settings plus a list of stain UI models; the converting constructor copies the base settings and
 * leaves Stains null.
 */
namespace DalsaDex.Shared.Models.User
{
    using Library;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class SettingsModelUI : SettingsModel
    {
        public IList<StainUiModel> Stains { get; set; }

        public SettingsModelUI()
        {
        }

        public SettingsModelUI(SettingsModel model)
            : base(model)
        {
        }
    }
}
