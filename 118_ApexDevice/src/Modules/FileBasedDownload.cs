/*
 * Streams a text firmware file to the instrument one line at a time. A null reply or a reply
 * containing "end" is treated as the stop signal. After that it sends an end marker, an optional
 * restart command, and waits out an optional restart period. Progress is raised as
 * DownloadInProgress events. The total is enlarged by a restart allowance, so the restart wait
 * fills the last part of the progress range. That wait is driven by a timer counting to 100 while
 * the calling thread polls the counter and reports.
 */
namespace Apex.Device.Modules
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using Apex.Extensibility.Interfaces;

    internal class FileBasedDownload : IModuleDownload
    {
        private readonly string mFileSource;
        private int mRestartTimeout;
        private bool mRestartRequired;
        private bool mRestarted;
        private System.Timers.Timer mStartUpTimer;
        private int mCounter;
        /// <summary>
        /// Progress weight per unit of restart timeout; Execute replaces this default with a value
        /// chosen from the file size.
        /// </summary>
        private long mRestartIncrementSize = 10000;

        public static IModuleDownload Generate(string file, string hash, int restartTimeout, bool resartRequired)
        {
            return new FileBasedDownload(file, hash, restartTimeout, resartRequired);
        }

        private FileBasedDownload(string file, string hash, int restartTimeout, bool restartRequired)
        {
            // Existence is checked once at construction; Execute throws InvalidOperationException
            // if it was false.
            this.IsSourceValid = File.Exists(file);
            this.mFileSource = file;
            this.mRestartTimeout = restartTimeout;
            this.mRestartRequired = restartRequired;
        }

        #region Implementation of IModuleDownload

        public bool IsSourceValid { get; private set; }

        public void Execute(IDirectCommunication communication)
        {
            if (!this.IsSourceValid)
            {
                throw new InvalidOperationException();
            }

            FileInfo fileInfo = new FileInfo(this.mFileSource);
            var fileLength = fileInfo.Length;
            // Example: a 500,000-byte file gets increment 100; with timeout 50 the total becomes
            // 500,000 + 5,000 = 505,000, so the line data alone reaches about 99 percent.
            mRestartIncrementSize = GetRestartIncrementSize(fileLength);
            fileLength += mRestartTimeout*mRestartIncrementSize;
            string line;
            int lastPercent = 0;
            using (StreamReader sr = new StreamReader(this.mFileSource))
            {
                long bytesRead = 0;
                bool noError = true;
                while (noError && (line = sr.ReadLine()) != null)
                {
                    // Empty lines are never sent. If the file ends with one, the session is closed
                    // here, because the check at the loop's end only runs after a non-empty line.
                    if (line.Length == 0)
                    {
                        if (sr.EndOfStream)
                        {
                            this.FinishSession(communication, bytesRead, fileLength, noError);
                        }

                        continue;
                    }

                    // The result is false when the reply is null or contains "end"; the line's
                    // length is still counted below.
                    noError = this.SendLineAndWaitForResponse(line, communication);
                    // Counts characters of sent lines without line breaks, so it stays under the
                    // file length used as total.
                    bytesRead += line.Length;
                    int percent = (int)(((double)bytesRead / (double)fileLength) * 100);
                    // An event is raised only when the whole-number percent rises, not once per
                    // line.
                    if (percent > lastPercent)
                    {
                        this.OnDownloadInProgress(percent);
                        Trace.WriteLine("Percentage transmitted: " + percent.ToString("0"));

                        lastPercent = percent;
                    }

                    // The last line or a stop reply closes the session; noError is then forced
                    // false to leave the loop after FinishSession has received the reply status.
                    if (sr.EndOfStream || noError == false)
                    {
                        this.FinishSession(communication, bytesRead, fileLength, noError);
                        noError = false;
                    }
                }

                Trace.WriteLine("#Parsing file ended#");
            }
        }

        /// <summary>
        /// Under 100,000 gives 10, under 600,000 gives 100, under 1,000,000 gives 1000, and
        /// anything larger gives 10000.
        /// </summary>
        private long GetRestartIncrementSize(long totalSize)
        {
            if(totalSize < 100000)
                return 10;
            if (totalSize < 600000)
                return 100;
            if (totalSize < 1000000)
                return 1000;
            return 10000;
        }

        public event EventHandler<DownloadInProgressArgs> DownloadInProgress;

        #endregion

        protected void OnDownloadInProgress(int percent)
        {
            if (this.DownloadInProgress != null)
            {
                this.DownloadInProgress(this, new DownloadInProgressArgs(percent));
            }
        }

        private void SendLineAndWaitWithError(string cmd, IDirectCommunication communication)
        {
            try
            {
                this.SendLineAndWaitForResponse(cmd, communication);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error occured on Download: " + cmd + e.Message);
            }
        }

        private void FinishSession(IDirectCommunication communication, long alreadyTransmitted, long totalSize, bool sendEnd)
        {
            // The end marker goes out only when the last exchange succeeded; send failures here
            // are logged, not thrown.
            if (sendEnd)
            {
                this.SendLineAndWaitWithError("\rend", communication);
            }

            if (this.mRestartRequired)
            {
                this.SendLineAndWaitWithError("RES", communication);
            }

            // A positive timeout blocks the calling thread until the timer has ticked 100 times.
            if (this.mRestartTimeout > 0)
            {
                this.RestartInstrument(this.mRestartTimeout, alreadyTransmitted, totalSize);
            }

            // The final 100 is what DeviceModulesUpdater counts as one finished module.
            this.OnDownloadInProgress(100);
        }

        private void RestartInstrument(int restartTimeout, long alreadyTransmitted, long totalSize)
        {
            // Interval is timeout × 10 ms and the counter runs to 100, so the whole wait is about
            // timeout seconds.
            this.mStartUpTimer = new System.Timers.Timer(restartTimeout * 10);
            this.mStartUpTimer.Elapsed += this.MStartUpTimerElapsed;
            this.mCounter = 0;
            // The first call stops the not-yet-started timer, sets the counter to 1 and starts it.
            this.UpdateFromTimer();
            do
            {
                long totalBytes = alreadyTransmitted;
                // Each tick adds one hundredth of the allowance; with timeout 50 and increment 100
                // that is 50 per tick, 5,000 at tick 100.
                totalBytes += (this.mCounter * (this.mRestartTimeout* mRestartIncrementSize / 100));
                int percent = (int)(((double)totalBytes / (double)totalSize) * 100);
                this.OnDownloadInProgress(percent > 100 ? 100 : percent);
                // Polls every 250 ms until the timer thread sets mRestarted.
                Thread.Sleep(250); // Sleep 250ms
            }
            while (!this.mRestarted);
        }

        private void UpdateFromTimer()
        {
            this.mStartUpTimer.Stop();
            // After the hundredth tick the handler is removed and mRestarted set, which ends the
            // polling loop in RestartInstrument.
            if (this.mCounter == 100)
            {
                this.mStartUpTimer.Elapsed -= this.MStartUpTimerElapsed;
                this.mRestarted = true;
                return;
            }

            this.mCounter++;
            this.mStartUpTimer.Start();
        }

        private void MStartUpTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.UpdateFromTimer();
        }

        private bool SendLineAndWaitForResponse(string line, IDirectCommunication communication)
        {
            string response = communication.SendSimpleCmd(line, 15, 15);
            if (response == null)
            {
                return false;
            }

            // Any reply containing "end", in any position, stops the transfer.
            return !response.Contains("end");
        }
    }
}
