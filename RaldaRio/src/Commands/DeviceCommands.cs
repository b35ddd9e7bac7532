using System.Collections.Generic;
using System.Globalization;
using RBA_SDK;
using RaldaRio.Configuration;

namespace RaldaRio.Commands
{
    /// <summary>
    /// Names the one parameter that carries a service result, "name|value".
    /// </summary>
    public static class RBACommand
    {
        public enum Parameter
        {
            DynamicOutput = (int)Constants.ServiceResultData
        }
    }

    /// <summary>
    /// Writes a file, whole (segment "0") or in segments "1" first, "2" middle, "3" last; the
    /// terminal answers the last segment with a status and the file length.
    /// </summary>
    public class FileWrite : Command
    {
        public FileWrite(string fileName, string segment, string data) : base(MESSAGE_ID.FILE_WRITE, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter> {
                new CommandParameter { ParameterId = PARAMETER_ID.FILE_WRITE_REQ_SEGMENT_NUMBER, Value = segment },
                new CommandParameter { ParameterId = PARAMETER_ID.FILE_WRITE_REQ_FILE_NAME, Value = fileName },
                new CommandParameter { ParameterId = PARAMETER_ID.FILE_WRITE_REQ_FILE_DATA, Value = data }
            };
            ResponseParameterList = Response();
        }

        public FileWrite() : base(MESSAGE_ID.FILE_WRITE, false, CommandDirection.FromDevice)
        {
            ResponseParameterList = Response();
        }

        private static List<CommandParameter> Response()
        {
            return new List<CommandParameter> {
                new CommandParameter { ParameterId = PARAMETER_ID.FILE_WRITE_RES_STATUS },
                new CommandParameter { ParameterId = PARAMETER_ID.FILE_WRITE_RES_FILE_LENGTH }
            };
        }
    }

    public class Reboot : Command
    {
        public Reboot() : base(MESSAGE_ID.REBOOT, false, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
        }
    }

    /// <summary>
    /// Reads the key check values: the data block holds "prefixN=KSN" lines, one per key slot.
    /// </summary>
    public class DeviceKeyData : GetVariableRequest
    {
        public DeviceKeyData() : base(VariableId.KSN_KCV_Keys) { }
    }

    /// <summary>
    /// Reads one signature variable (size, block count or a block); the reply carries the
    /// variable's id and value.
    /// </summary>
    public class SignatureData : GetVariableRequest
    {
        public SignatureData(VariableId variableId) : base(variableId)
        {
            ResponseParameterList = new List<CommandParameter> {
                new CommandParameter { ParameterId = PARAMETER_ID.VARIABLE_ID },
                new CommandParameter { ParameterId = PARAMETER_ID.E_VARIABLE_VALUE }
            };
        }
    }

    /// <summary>
    /// Reads DFS settings: the reply is a status, then group, index and value for each setting.
    /// </summary>
    public class ConfigurationRead : Command
    {
        public ConfigurationRead(List<DFSParameter> parameters) : base(MESSAGE_ID.CONFIG_READ_REQ, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            ResponseParameterList = new List<CommandParameter> { new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_RES_STATUS } };
            foreach (DFSParameter p in parameters)
            {
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_REQ_SETTING_GROUP_NUMBER, Value = p.Group });
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_REQ_SETTING_INDEX_NUMBER, Value = p.Index });
                ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_RES_SETTING_GROUP_NUMBER });
                ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_RES_SETTING_INDEX_NUMBER });
                ResponseParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_READ_RES_SETTING_DATA });
            }
        }
    }

    /// <summary>
    /// Writes DFS settings; the terminal answers with one status ("2" written).
    /// </summary>
    public class ConfigurationWrite : Command
    {
        public ConfigurationWrite(List<DFSParameter> parameters) : base(MESSAGE_ID.CONFIG_WRITE_REQ, true, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            foreach (DFSParameter p in parameters)
            {
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_GROUP_NUMBER, Value = p.Group });
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_INDEX_NUMBER, Value = p.Index });
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_WRITE_REQ_SETTING_DATA, Value = p.Value });
            }
            ResponseParameterList = new List<CommandParameter> { new CommandParameter { ParameterId = PARAMETER_ID.CONFIG_WRITE_RES_STATUS } };
        }
    }

    /// <summary>
    /// Changes elements of the form on display: the three arrays are parallel (type, id, value).
    /// </summary>
    public class UpdateFormElement : Command
    {
        public UpdateFormElement(FormElementType[] types, string[] ids, string[] values) : base(MESSAGE_ID.UPDATE_FORM_ELEMENT, false, CommandDirection.ToDevice)
        {
            RequestParameterList = new List<CommandParameter>();
            for (int i = 0; i < types.Length; i++)
            {
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P156_ELEMENT_TYPE, Value = ((char)types[i]).ToString(CultureInfo.InvariantCulture) });
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P157_ELEMENT_IDENTIFIER, Value = ids[i] });
                RequestParameterList.Add(new CommandParameter { ParameterId = PARAMETER_ID.P158_ELEMENT_DATA_VALUE, Value = values[i] });
            }
        }
    }
}
