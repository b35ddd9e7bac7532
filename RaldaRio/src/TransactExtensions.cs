/*
 * Turns reply objects into lists of command parameters by reflection, one parameter per public
 * instance field. Each of the five overloads runs the same steps on its own reply type. It reads
 * the fields, skips any whose type name starts with "Dictionary", and emits a DynamicOutput
 * parameter whose value is the field name and the field's value joined by '|'.
 */
using System;
using System.Collections.Generic;
using RaldaRio.Commands;

namespace RaldaRio
{
    public static class TransactExtensions
    {

        public static List<CommandParameter> ToCommandParameter(this TaldeTo.Transact.GetSurchargeReply reply)
        {
            var response = new List<CommandParameter>();
            var type = typeof(TaldeTo.Transact.GetSurchargeReply);
            // Only public instance fields are read, not properties; the order is whatever
            // GetFields returns, which .NET does not guarantee.
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var f in fields)
            {
                // The filter is by type name, so Dictionary<TKey,TValue> fields, whose type name
                // is "Dictionary`2", are dropped; other collections pass and are written as their
                // ToString text.
                if (!f.FieldType.Name.StartsWith("Dictionary"))
                {
                    // A field X holding 12.5 gives "X|12.5", formatted with the current culture by
                    // the interpolation; a null field gives "X|".
                    response.Add(new CommandParameter() { ParameterId = (RBA_SDK.PARAMETER_ID)RBACommand.Parameter.DynamicOutput, Value = $"{f.Name}|{f.GetValue(reply)}" });
                }
            }
            return response;
        }

        /// <summary>
        /// Same steps as the surcharge overload, for health-card replies.
        /// </summary>
        public static List<CommandParameter> ToCommandParameter(this TaldeTo.Transact.GetHealthCardReply reply)
        {
            var response = new List<CommandParameter>();
            var type = typeof(TaldeTo.Transact.GetHealthCardReply);
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var f in fields)
            {
                if (!f.FieldType.Name.StartsWith("Dictionary"))
                {
                    response.Add(new CommandParameter() { ParameterId = (RBA_SDK.PARAMETER_ID)RBACommand.Parameter.DynamicOutput, Value = $"{f.Name}|{f.GetValue(reply)}" });
                }
            }
            return response;
        }
        /// <summary>
        /// Same steps as the surcharge overload, for transaction replies.
        /// </summary>
        public static List<CommandParameter> ToCommandParameter(this TaldeTo.Transact.ProcessTransactionReply reply)
        {
            var response = new List<CommandParameter>();
            var type = typeof(TaldeTo.Transact.ProcessTransactionReply);
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var f in fields)
            {
                if (!f.FieldType.Name.StartsWith("Dictionary"))
                {
                    response.Add(new CommandParameter() { ParameterId = (RBA_SDK.PARAMETER_ID)RBACommand.Parameter.DynamicOutput, Value = $"{f.Name}|{f.GetValue(reply)}" });
                }
            }

            return response;
        }

        /// <summary>
        /// Same steps as the surcharge overload, for transaction-completion replies.
        /// </summary>
        public static List<CommandParameter> ToCommandParameter(this TaldeTo.Transact.ProcessTransactionCompletionReply reply)
        {
            var response = new List<CommandParameter>();
            var type = typeof(TaldeTo.Transact.ProcessTransactionCompletionReply);
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var f in fields)
            {
                if (!f.FieldType.Name.StartsWith("Dictionary"))
                {
                    response.Add(new CommandParameter() { ParameterId = (RBA_SDK.PARAMETER_ID)RBACommand.Parameter.DynamicOutput, Value = $"{f.Name}|{f.GetValue(reply)}" });
                }
            }
            return response;
        }

        /// <summary>
        /// Same steps as the surcharge overload, for signature-upload replies.
        /// </summary>
        public static List<CommandParameter> ToCommandParameter(this TaldeTo.Images.UploadSignatureReply reply)
        {
            var response = new List<CommandParameter>();
            var type = typeof(TaldeTo.Images.UploadSignatureReply);
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (var f in fields)
            {
                if (!f.FieldType.Name.StartsWith("Dictionary"))
                {
                    response.Add(new CommandParameter() { ParameterId = (RBA_SDK.PARAMETER_ID)RBACommand.Parameter.DynamicOutput, Value = $"{f.Name}|{f.GetValue(reply)}" });
                }
            }
            return response;
        }

    }
}
