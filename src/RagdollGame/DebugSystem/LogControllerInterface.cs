/*
 * Inspector-editable switches; LogController reads ShowLogInfo, ShowWarningInfo and ShowErrorInfo
 * to filter its one-argument messages.
 */
using System;
using UnityEngine;

namespace RagdollGame.DebugSystem
{
    [Serializable]
    public class LogControllerInterface
    {
        public bool ShowLogInfo = true;
        public bool ShowWarningInfo = true;
        public bool ShowErrorInfo = true;
        public bool ShowExeptionInfo = true;
        public bool ShowDebugInfo = true;
    }
}
