/*
 * One row of the channel cooperation list grid. Only the status text and the toggle button caption
 * notify the view, since those are the two values changed in place after a row is enabled or
 * disabled.
 */
using System;
using System.Windows;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website {
    public class ChannelCooperationRecord : ViewModelBase {
        public int Id { get; set; }
        public int Index { get; set; }
        public string Title { get; set; }
        public string Column { get; set; }
        public string CreatedTime { get; set; }

        /// <summary>
        /// Raises no change notification. Callers set it and then recompute StatusDescription and
        /// OperationChangeEnableText so the row updates.
        /// </summary>
        public Status Status { get; set; }
        public string StatusDescription {
            get {
                return _statusDescription;
            }
            set {
                _statusDescription = value;
                OnPropertyChanged("StatusDescription");
            }
        }

        public string OperationChangeEnableText {
            get {
                return _operationChangeEnableText;
            }
            set {
                _operationChangeEnableText = value;
                OnPropertyChanged("OperationChangeEnableText");
            }
        }
        private string _statusDescription;
        private string _operationChangeEnableText;
    }
}
