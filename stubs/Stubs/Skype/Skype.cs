// Stand-in for Skype's COM API (SKYPE4COMLib): users by handle with their fields, and SendCommand,
// of which "GET USER <handle> AVATAR 1 <file>" writes that user's avatar (an empty file when the
// user has none). Users and avatars are put in by the caller: User[handle] gives the user to fill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SKYPE4COMLib
{
    public interface Command
    {
        string Command { get; set; }
    }

    public class CommandClass : Command
    {
        public string Command { get; set; }
    }

    public class User
    {
        public User(string handle)
        {
            Handle = handle;
            FullName = City = Country = PhoneHome = PhoneOffice = PhoneMobile = "";
        }

        public string Handle { get; private set; }
        public string FullName { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string PhoneHome { get; set; }
        public string PhoneOffice { get; set; }
        public string PhoneMobile { get; set; }
        /// <summary>The avatar's image bytes; null when the user has none.</summary>
        public byte[] Avatar { get; set; }
    }

    /// <summary>The users known to Skype, by handle.</summary>
    public class SkypeUsers
    {
        readonly Dictionary<string, User> users = new Dictionary<string, User>();

        public User this[string handle]
        {
            get
            {
                User user;
                if (!users.TryGetValue(handle, out user)) users[handle] = user = new User(handle);
                return user;
            }
        }
    }

    [ComImport, Guid("5A3E1C52-8F0B-4D63-9C1E-6F1A2B3C4D02"), CoClass(typeof(SkypeClass))]
    public interface Skype
    {
        SkypeUsers User { get; }
        void SendCommand(Command command);
    }

    public class SkypeClass : Skype
    {
        static readonly SkypeUsers users = new SkypeUsers();
        static readonly Regex avatar = new Regex(@"^GET USER (\S+) AVATAR 1 (.+)$");

        public SkypeUsers User
        {
            get { return users; }
        }

        public void SendCommand(Command command)
        {
            Match m = avatar.Match(command.Command);
            if (m.Success)
                File.WriteAllBytes(m.Groups[2].Value, users[m.Groups[1].Value].Avatar ?? new byte[0]);
        }
    }
}
