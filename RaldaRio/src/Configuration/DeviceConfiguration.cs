using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using RaldaRio.Commands;

namespace RaldaRio.Configuration
{
    /// <summary>
    /// A DFS settings group whose settings are the derived class's [DFS] properties. Read fills
    /// Current from the terminal, Update changes values there, Write sends the changed ones.
    /// </summary>
    public abstract class DeviceConfiguration
    {
        private readonly List<DFSParameter> _pending = new List<DFSParameter>();

        public string DFSGroup { get; private set; }
        public string RBAVersion { get; private set; }

        /// <summary>
        /// The settings last read, in index order.
        /// </summary>
        public List<DFSParameter> Current { get; private set; }

        protected DeviceConfiguration(int group, string rbaVersion)
        {
            DFSGroup = group.ToString("D4", CultureInfo.InvariantCulture);
            RBAVersion = rbaVersion;
            Current = new List<DFSParameter>();
        }

        /// <summary>
        /// The [DFS] properties this terminal's RBA version has, in index order.
        /// </summary>
        private IEnumerable<KeyValuePair<PropertyInfo, DFSAttribute>> Properties()
        {
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(p => new KeyValuePair<PropertyInfo, DFSAttribute>(p, p.GetCustomAttribute<DFSAttribute>()))
                .Where(p => p.Value != null && string.CompareOrdinal(p.Value.MinRBA ?? "", RBAVersion ?? "") <= 0)
                .OrderBy(p => p.Value.Index);
        }

        public void Read(CommandManager cmdMgr)
        {
            Read(cmdMgr, Properties().Select(p => new DFSParameter
            {
                Name = p.Key.Name,
                Description = p.Value.Description,
                Group = DFSGroup,
                Index = p.Value.Index.ToString("D4", CultureInfo.InvariantCulture)
            }).ToList());
        }

        public void Read(CommandManager cmdMgr, List<DFSParameter> parameters)
        {
            Current = new List<DFSParameter>();
            if (parameters.Count == 0 || !cmdMgr.IsConnected)
            {
                return;
            }

            Command read = new ConfigurationRead(parameters);
            cmdMgr.Execute(read);
            // The reply is the status, then group, index and value per setting asked for.
            for (int i = 0; i < parameters.Count; i++)
            {
                parameters[i].Value = read.ResponseParameterList[3 + 3 * i].Value;
                Current.Add(parameters[i]);
                SetProperty(parameters[i]);
            }
        }

        public void Update(List<DFSParameter> parameters)
        {
            foreach (DFSParameter p in parameters)
            {
                DFSParameter current = Current.FirstOrDefault(c => c.Group == p.Group && c.Index == p.Index);
                if (current == null)
                {
                    Current.Add(current = new DFSParameter { Name = p.Name, Description = p.Description, Group = p.Group, Index = p.Index });
                }
                current.Value = p.Value;
                SetProperty(current);
                _pending.RemoveAll(c => c.Group == p.Group && c.Index == p.Index);
                _pending.Add(current);
            }
        }

        /// <summary>
        /// Sends the settings changed by Update since the last write: queued behind the commands
        /// already waiting, or at once.
        /// </summary>
        public void Write(CommandManager cmdMgr, bool queued = false)
        {
            if (_pending.Count == 0)
            {
                return;
            }

            Command write = new ConfigurationWrite(new List<DFSParameter>(_pending));
            _pending.Clear();
            if (queued)
            {
                cmdMgr.EnqueueRequest(write);
            }
            else
            {
                cmdMgr.Execute(write);
            }
        }

        private void SetProperty(DFSParameter parameter)
        {
            if (parameter.Group != DFSGroup)
            {
                return;
            }
            PropertyInfo property = Properties().Where(p => p.Value.Index.ToString("D4", CultureInfo.InvariantCulture) == parameter.Index).Select(p => p.Key).FirstOrDefault();
            if (property != null && property.PropertyType == typeof(string))
            {
                property.SetValue(this, parameter.Value);
            }
        }

        /// <summary>
        /// An empty string counts as all digits.
        /// </summary>
        internal static bool IsAllDigits(string value)
        {
            foreach (char c in value)
            {
                if (!char.IsDigit(c)) return false;
            }
            return true;
        }
    }
}
