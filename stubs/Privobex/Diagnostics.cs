// Stand-in for the maker's library (Privobex.Diagnostics): a logger that hands messages to its messengers.
using System;
using System.Collections.Generic;
using System.IO;

namespace Privobex.Diagnostics
{
    public enum MessageLevel
    {
        Debug = 0,
        Error = 1
    }

    public interface IMessenger
    {
        void Message(MessageLevel level, string message);
    }

    public static class Logger
    {
        private static readonly List<IMessenger> messengers = new List<IMessenger>();

        public static void AddMessenger(IMessenger messenger)
        {
            lock (messengers)
                messengers.Add(messenger);
        }

        public static void Debug(string message) => Write(MessageLevel.Debug, message);
        public static void Error(string message) => Write(MessageLevel.Error, message);

        private static void Write(MessageLevel level, string message)
        {
            lock (messengers)
            {
                foreach (var messenger in messengers)
                    messenger.Message(level, message);
            }
        }
    }
}

namespace Com.Logs
{
    using Privobex.Diagnostics;

    /// <summary>
    /// Appends each message at or above the minimum level to a file.
    /// </summary>
    public sealed class FileSystemMessenger : IMessenger
    {
        private readonly string path;
        private readonly MessageLevel minimum;

        public FileSystemMessenger(string path, MessageLevel minimum)
        {
            this.path = path;
            this.minimum = minimum;
        }

        public void Message(MessageLevel level, string message)
        {
            if (level < this.minimum)
                return;

            lock (this)
                File.AppendAllText(this.path, $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} [{level}] {message}{Environment.NewLine}");
        }
    }
}
