/*
 * Builds tracking participants that pass every tracking record, with its timeout, to one callback
 * given at construction. Each Build call creates a new participant whose profile subscribes to
 * custom records, all workflow instance states and all activity states with their variables and
 * arguments.
 */
using System;
using System.Activities.Tracking;


namespace GALRARIX.Workflow
{
    internal class TrackingParticipantFactory
    {
        private readonly Action<TrackingRecord, TimeSpan> _onTrackCallback;
        /// <summary>
        /// Wildcard used in every query, so no name, state, variable or argument is filtered out.
        /// </summary>
        private const string All = "*";

        public TrackingParticipantFactory(Action<TrackingRecord, TimeSpan> onTrackCallback)
        {
            _onTrackCallback = onTrackCallback;
        }

        public TrackingParticipant Build()
        {
            // A new participant is made per call; each one shares the same callback.
            var participant = new Tracking(_onTrackCallback)
            {
                TrackingProfile = new TrackingProfile
                {
                    Name = "CustomTrackingProfile",
                    Queries =
                    {
                        new CustomTrackingQuery
                        {
                            Name = All,
                            ActivityName = All
                        },
                        new WorkflowInstanceQuery
                        {
                            States = { All }
                        },
                        new ActivityStateQuery
                        {
                            ActivityName = All,
                            States = { All },
                            Variables = { All },
                            Arguments = { All }
                        }
                    }
                }
            };

            return participant;
        }

        private class Tracking : TrackingParticipant
        {
            private readonly Action<TrackingRecord, TimeSpan> _onTrackCallback;

            public Tracking(Action<TrackingRecord, TimeSpan> onTrackCallback)
            {
                _onTrackCallback = onTrackCallback;
            }

            protected override void Track(TrackingRecord record, TimeSpan timeout)
            {
                // Runs synchronously inside Track, so a slow or throwing callback affects the
                // tracking call itself.
                _onTrackCallback(record, timeout);
            }
        }
    }
}
