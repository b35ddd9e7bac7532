/*
 * Data holders for forms and card reads: FormProperty, FormListItem and CardTrackInfoType take
 * their values in the constructor and expose them read-only, while FormEventData is filled through
 * public setters and formats itself according to its result.
 */
using System.Diagnostics;
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;
using DeviceFramework.Data;

namespace DeviceFramework
{
	[DebuggerDisplay("ControlId: '{ControlId,nq}'; ControlAction: '{ControlAction,nq}'; Name: {Name,nq}; OfType: '{OfType,nq}'; Value: '{Value,nq}'")]
	public class FormProperty
	{
		public string ControlId { get; private set; }
		public string ControlAction { get; private set; }
		public string Name { get; private set; }
		public string OfType { get; private set; }
		public string Value { get; private set; }

		/// <summary>
		/// Only controlId and value are required; controlAction, name and ofType default to null.
		/// </summary>
		public FormProperty(string controlId, string value, string controlAction = null, string name = null, string ofType = null)
		{
			ControlId = controlId;
			ControlAction = controlAction;
			Name = name;
			Value = value;
			OfType = ofType;
		}
	}

	[DebuggerDisplay("ControlId: '{ControlId,nq}'; Index: '{Index,nq}'; Text: '{Text,nq}'")]
	public class FormListItem
	{
		public string ControlId { get; private set; }
		public string Index { get; private set; }
		public string Text { get; private set; }

		public FormListItem(string controlId, string index, string text)
		{
			ControlId = controlId;
			Index = index;
			Text = text;
		}
	}

	[DebuggerDisplay("Result: {Result,nq}; FormName: '{FormName,nq}'; ControlId: '{ControlId,nq}'; ControlType: '{ControlType,nq}'; ControlData: '{ControlData,nq}'")]
	public class FormEventData
	{
		public ResultType Result { get; set; }
		public string ControlType { get; set; }
		public string ControlId { get; set; }
		public string ControlData { get; set; }
		public string FormName { get; set; }

		public override string ToString()
		{
			// Lists the form name and control fields only when Result.IsCompleted; otherwise it
			// falls back to the result's own text, so a failed or cancelled event shows its status
			// instead of empty fields.
			return Result.IsCompleted ? $"FormName: {FormName.ToQuoted()}, ControlId: {ControlId.ToQuoted()}, ControlType: {ControlType.ToQuoted()}, ControlData: {ControlData.ToQuoted()}" : Result.ToString();
		}
	}

	[DebuggerDisplay("Pan: '{Pan,nq}'; TrackData: '{TrackData,nq}'; EmvTags: '{EmvTags,nq}'")]
	public class CardTrackInfoType
	{
		public string Pan { get; private set; }
		public string TrackData { get; private set; }
		public string EmvTags { get; private set; }

		/// <summary>
		/// Stores the PAN, track data and EMV tag text exactly as passed, with no parsing.
		/// </summary>
		public CardTrackInfoType(string pan, string trackData, string emvTags)
		{
			Pan = pan;
			TrackData = trackData;
			EmvTags = emvTags;
		}
	}
}
