using System;
using System.Collections.Generic;
using System.Windows;
using Welvidor.GlobalEntities;
using log4net;

namespace Brarania.BusinessLayerEntities
{
    public class ErrorHandler : IErrorHandler
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ErrorHandler));

        private static object locker = new object();
        private List<Exception> Errors = new List<Exception>();

        public void ShowErrorToUser(Exception error)
        {
            if (error.Message != string.Empty)
            {
                MessageBox.Show(error.Message, AppConstants.ApplicationName);
            }

            // Logged at Debug even when the message is empty and no box was shown.
            Log.Debug("Something went wrong and was passed to errorhandler.", error);
        }

        /// <summary>
        /// Every added error is logged at Error level, and any CustomException with a message is
        /// also shown in a message box. Each entry of a snapshot taken under the lock is then removed
        /// from the front of Errors, where it stands while the entries before it are gone.
        /// </summary>
        public void AddError(Exception error)
        {
            Errors.Add(error);

            if (ShowErrorOnAdding())
            {
                lock (locker)
                {
                    // Iterating over a copy lets Errors shrink while the loop runs.
                    List<Exception> errorCopy = Errors.DeepClone();
                    foreach (Exception err in errorCopy)
                    {
                        Log.Error("Something went wrong and was passed to errorhandler.", err);
                        if (err.Message != string.Empty && err is CustomException)
                        {
                            MessageBox.Show(err.Message, AppConstants.ApplicationName);
                        }

                        if (Errors.Count > 0)
                        {
                            Errors.RemoveAt(0);
                        }
                    }

                    errorCopy.Clear();
                }
            }
        }

        public bool ShowErrorOnAdding()
        {
            return true;
        }
    }
}
