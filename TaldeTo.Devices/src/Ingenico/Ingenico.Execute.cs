using RBA_SDK;

using System;
using System.Collections.Generic;
using System.Globalization;

namespace TaldeTo.Devices.Ingenico
{
    public partial class Ingenico
    {
        /// <summary>
        /// Runs each command in turn as one SDK message. The request values and tags under the
        /// command's position are set on the message (the first value of a parameter with SetParam,
        /// repeats with AddParam, so repeated parameters keep their order), the request is reported
        /// to the client as device-bound traffic, and after ProcessMessage the response list under
        /// the same position is filled in order. SDK failures throw ApplicationException.
        /// </summary>
        public void Execute(List<CommandId> commands,
                            Dictionary<int, List<ValueParameter>> inParameters,
                            Dictionary<int, List<Tag>> tags,
                            Dictionary<int, List<ValueParameter>> outParameters)
        {
            lock (_syncObject)
            {
                ERROR_ID eRC;
                for (int i = 0; i < commands.Count; i++)
                {
                    // CommandId values are the SDK message numbers.
                    MESSAGE_ID messageId = (MESSAGE_ID)commands[i];
                    List<ValueParameter> request = (inParameters != null && inParameters.ContainsKey(i)) ? inParameters[i] : new List<ValueParameter>();
                    List<Tag> requestTags = (tags != null && tags.ContainsKey(i)) ? tags[i] : null;

                    List<KeyValuePair<string, string>> deviceBound = new List<KeyValuePair<string, string>>();
                    HashSet<ParameterId> set = new HashSet<ParameterId>();
                    foreach (ValueParameter parameter in request)
                    {
                        eRC = set.Add(parameter.ParameterId)
                            ? _rba.SetParam((PARAMETER_ID)parameter.ParameterId, parameter.Value)
                            : _rba.AddParam((PARAMETER_ID)parameter.ParameterId, parameter.Value);
                        if (eRC != ERROR_ID.SUCCESS)
                        {
                            throw (new ApplicationException(string.Format("Set parameter {0} call failed (RBA_SDK.DLL) - [{1}]", parameter.ParameterId, eRC)));
                        }
                        deviceBound.Add(new KeyValuePair<string, string>(parameter.ParameterId.ToString(), parameter.Value));
                    }
                    if (requestTags != null)
                    {
                        foreach (Tag tag in requestTags)
                        {
                            eRC = _rba.AddTagParam(messageId, int.Parse(tag.TagId, NumberStyles.AllowHexSpecifier), tag.ValueAsByteArray);
                            if (eRC != ERROR_ID.SUCCESS)
                            {
                                throw (new ApplicationException(string.Format("AddTagParam call failed (RBA_SDK.DLL) - [{0}]", eRC)));
                            }
                            deviceBound.Add(new KeyValuePair<string, string>(tag.TagId, tag.Value));
                        }
                    }
                    _clientCallback(commands[i], deviceBound, requestTags, true);

                    eRC = _rba.ProcessMessage(messageId);
                    if (eRC != ERROR_ID.SUCCESS)
                    {
                        throw (new ApplicationException(string.Format("ProcessMessage {0} call failed (RBA_SDK.DLL) - [{1}]", commands[i], eRC)));
                    }

                    if (outParameters != null && outParameters.ContainsKey(i))
                    {
                        GetParameterValues(outParameters[i]);
                    }
                }
            }
        }
    }
}
