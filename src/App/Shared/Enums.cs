/*
 * Declares shared value sets, contracts and delegate signatures; none of these types holds state
 * or code of its own. ITask uses TaskState from JalveVex.Utils for its lifecycle and
 * System.Threading for its ThreadPriority property, while System.Drawing and System.Reflection
 * supply the Font, Color and AssemblyName types in member signatures. AssemblyOptions and
 * ViewFlags are bit flags meant to be combined; each of the other enums takes one member at a
 * time.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using JalveVex.Utils;

namespace App.Shared
{
    /// <summary>
    /// Off is 0, so an unassigned ViewMode field starts as Off.
    /// </summary>
    public enum ViewMode
    {
        Off,
        On
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Values run from 0 to 4, Low to Critical, so comparing them numerically orders them by
    /// urgency.
    /// </summary>
    public enum Priority
    {
        Low,
        Normal,
        High,
        Urgent,
        Critical
    }

    public enum KeyCategory
    {
        Category1,
        Category2,
        Category3,
        Category4,
        Category5,
        Category6,
        Category7,
        Category8,
        Category9,
        Category10,
        Category11,
        Category12,
        Category13,
        Category14,
        Category15,
        Category16
    }

    public interface ITextFormatter
    {
        void AppendText(string text, Font font, Color color);

        void AppendText(string text, Color color);
    }

    /// <summary>
    /// Signed and DoNotAsk are separate bits, so both together are 3; HasFlag(None) is true for
    /// every value.
    /// </summary>
    [Flags]
    public enum AssemblyOptions
    {
        None = 0,
        Signed = 1,
        DoNotAsk = 2
    }

    public enum Glyph
    {
        Glyph1,
        Glyph2,
        Glyph3,
        Glyph4,
        Glyph5,
        Glyph6,
        Glyph7,
        Glyph8,
        Glyph9,
        Glyph10,
        Glyph11,
        Glyph12,
        Glyph13,
        Glyph14,
        Glyph15,
        Glyph16,
        Glyph17,
        Glyph18,
        Glyph19,
        Glyph20,
        Glyph21,
        Glyph22,
        Glyph23,
        Glyph24,
        Glyph25,
        Glyph26,
        Glyph27,
        Glyph28,
        Glyph29,
        Glyph30,
        Glyph31,
        Glyph32,
        Glyph33,
        Glyph34,
        Glyph35,
        Glyph36
    }

    /// <summary>
    /// Ok is 0, so a default ResultCode reads as Ok.
    /// </summary>
    internal enum ResultCode
    {
        Ok,
        Warning,
        Error
    }

    /// <summary>
    /// Each member is its own bit from 1 to 16384, so Visible | Enabled | Selected is stored as 1 +
    /// 2 + 16 = 19; test a state with a mask, not equality.
    /// </summary>
    [Flags]
    internal enum ViewFlags
    {
        None = 0,
        Visible = 1,
        Enabled = 2,
        Focused = 4,
        Hovered = 8,
        Selected = 16,
        Locked = 32,
        ReadOnly = 64,
        Hidden = 128,
        Dirty = 256,
        Pinned = 512,
        Collapsed = 1024,
        Expanded = 2048,
        Highlighted = 4096,
        Frozen = 8192,
        Editable = 16384
    }

    public interface IAssemblyInfo
    {
        string ResolveAlias(string name);

        string ResolveLocation(string name);

        Version ParseVersion(string name);

        AssemblyName ToAssemblyName(string name);

        string[] ListEntries();

        AssemblyOptions Mode { get; set; }
    }

    public interface IPathResolver
    {
        string Expand(string path);

        string Collapse(string path);
    }

    public interface IMessageSink
    {
        void Append(string text);

        void AppendLine(string text);
    }

    /// <summary>
    /// It is non-generic, so it does not clash with System.Predicate&lt;T&gt;, which has a type
    /// parameter.
    /// </summary>
    public delegate bool Predicate();

    public delegate bool ItemFilter(int index, object value);

    public delegate void ItemAction(int index, object value);

    public delegate void Callback();

    public interface ITask
    {
        void Start();

        void Suspend();

        void Resume();

        void Cancel();

        TaskState State { get; }

        bool IsRunning { get; }

        bool IsSuspended { get; }

        bool IsCancelled { get; }

        bool IsBusy { get; }

        string Title { get; set; }

        string Description { get; set; }

        int Progress { get; set; }

        ThreadPriority ThreadPriority { get; set; }

        int RetryCount { get; set; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }

        event EventHandler Changed;

        event EventHandler StateChanged;
    }
}
