/*
 * Routes IILOMessages output into an MSBuild task log. Plain lines go out at Normal importance
 * with AboutInfo.DemoRestriction removed, formatted text goes out unchanged at High importance,
 * the other methods do nothing, and IsRtf is always false.
 */
using Microsoft.Build.Utilities;
using JalveVex.Common;
using JalveVex.ILOMD;
using System;
using System.Drawing;

namespace App.BuildLogging
{
    internal class TaskLogAdapter : IILOMessages
    {
        Microsoft.Build.Utilities.TaskLoggingHelper log;
        internal TaskLogAdapter(Microsoft.Build.Utilities.TaskLoggingHelper g)
        {
            log = g;
        }
        public void Activate()
        {
        }
        public void AddLine(string msg)
        {
            // A null message is dropped; otherwise every occurrence of AboutInfo.DemoRestriction
            // is cut out before logging.
            if(msg != null) log.LogMessage(Microsoft.Build.Framework.MessageImportance.Normal, msg.Replace(AboutInfo.DemoRestriction, ""));
        }
        public void AddFormatted(string msg, SyntaxId id)
        {
            // The SyntaxId is ignored and the text is logged unchanged.
            if (msg != null) log.LogMessage(Microsoft.Build.Framework.MessageImportance.High, msg);
        }
        public void AddFormatted(string msg, Color color)
        {
            // The color is ignored, as MSBuild messages carry no color.
            if (msg != null) log.LogMessage(Microsoft.Build.Framework.MessageImportance.High, msg);
        }
        public void Add(string msg)
        {
            if (msg != null) log.LogMessage(Microsoft.Build.Framework.MessageImportance.Normal, msg.Replace(AboutInfo.DemoRestriction, ""));
        }
        public void Clear()
        {
        }
        public bool IsRtf
        {
            get
            {
                return false;
            }
        }
        public void BeginUpdate()
        {
        }
        public void EndUpdate()
        {
        }
    }
}
