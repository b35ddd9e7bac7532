using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    /// <summary>
    /// The parameters a command is built with. A parameter id may repeat; the n-th occurrence is
    /// the value for the n-th repeat of a list node.
    /// </summary>
    public class CommandParams
    {
        private readonly List<Parameter> _parameters;

        public CommandParams(IEnumerable<Parameter> parameters)
        {
            _parameters = parameters?.ToList() ?? new List<Parameter>();
        }

        /// <summary>
        /// The index-th parameter with the given id, or null.
        /// </summary>
        public Parameter? GetParamValue(string id, int index = 0)
        {
            return _parameters.Where(p => p.Id == id).Skip(index).Select(p => (Parameter?)p).FirstOrDefault();
        }

        public bool IsParamExists(string id, int index = 0)
        {
            return GetParamValue(id, index) != null;
        }

        /// <summary>
        /// The largest number of occurrences among the given ids.
        /// </summary>
        public int GetMaxParamsCount(IEnumerable<string> ids)
        {
            return ids.Select(id => _parameters.Count(p => p.Id == id)).DefaultIfEmpty(0).Max();
        }
    }
}
