/*
 * Serializable message with no fields; only its type carries information.
 */
using System;
using DalsaDex.Common.Akka.Interfaces;

namespace DalsaDex.Shared.Messages.Image
{
    [Serializable]
    public class SetAcquisitionImageFromExperimentCapturing
    {
    }
}
