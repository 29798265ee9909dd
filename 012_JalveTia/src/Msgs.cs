/*
 * Carries either an exception or a message text and reports it twice, in a message box and in one
 * of the PSLog feature logs, as an error, as information or as a yes/no question. The overloads
 * without a feature use the feature field, which no member changes, so they always log to Core.
 */
using System;
using System.Windows.Forms;

namespace JalveTia
{
    public class Msgs
    {
        public Msgs(Exception ex)
        {
            this.ex = ex;
        }

        public Msgs(string errMsg)
        {
            this.errMsg = errMsg;
        }

        /// <summary>
        /// The text is formatted once here, for example "{0} of {1}" with 3 and 5 gives "3 of 5".
        /// </summary>
        public Msgs(string errMsgFrmt, params object[] args)
        {
            errMsg = string.Format(errMsgFrmt, args);
        }

        public void Error()
        {
            Error(feature);
        }

        /// <summary>
        /// When an exception is held, its message wins and the text is ignored; with neither set,
        /// nothing is shown or logged.
        /// </summary>
        public void Error(PSLog.Feature feature)
        {
            if (ex != null)
            {
                MessageBox.Show(ex.Message);
                PSLog.GetLog(feature).Error(ex);
                return;
            }

            if (errMsg != null)
            {
                MessageBox.Show(errMsg);
                PSLog.GetLog(feature).Error(errMsg);
            }
        }
 
        public bool YesNo()
        {
            return YesNo(feature);
        }

        public bool YesNo(PSLog.Feature feature)
        {
            var s = ex == null ? errMsg : ex.Message;
            PSLog.GetLog(feature).Info(s);
            return (MessageBox.Show(s, "", MessageBoxButtons.YesNo) == DialogResult.Yes);
        }

        public void Info()
        {
            Info(feature);
        }

        public void Info(PSLog.Feature feature)
        {
            if (ex != null)
            {
                MessageBox.Show(ex.Message);
                PSLog.GetLog(feature).Info(ex);
                return;
            }

            if (errMsg != null)
            {
                MessageBox.Show(errMsg);
                PSLog.GetLog(feature).Info(errMsg);
            }
        }

        private Exception ex;
        private string errMsg;
        private PSLog.Feature feature = PSLog.Feature.Core;
    }
}
