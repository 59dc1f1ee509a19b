using System.Collections;
using System.Collections.Generic;
using PlayScript.DynamicRuntime;
using engine.asset;
using engine.core;
using game.actor;
using game.asset;

namespace game.core
{
	/// <summary>
	/// The parameters of one sequence event: the attributes of its event, enter or exit node, by
	/// name. A value written "var:name" is a variable: it stands for the ability sequence
	/// parameter "name" of the ability that plays the sequence, looked up in the abilities table
	/// (the PvP table in PvP maps) each time the sequence starts. Parsed parameters are shared by
	/// every play of their sequence, so a looked-up value holds until the next lookup.
	/// </summary>
	public class RxSequenceEventParams : _root.Object
	{
		private const string VARIABLE_PREFIX = "var:";
		private const string SEQ_PARAM_START_COLUMN_NAME = "seqParamName";

		private Dictionary<string, string> m_params = new Dictionary<string, string>();
		private Dictionary<string, string> m_variables;
		private Dictionary<string, string> m_lookedUp;

		public RxSequenceEventParams()
		{
		}

		public virtual void Parse(RxXMLNode node)
		{
			m_params.Clear();
			m_variables = null;
			m_lookedUp = null;
			object attributes = node.GetAttributes();
			if (attributes == null)
			{
				return;
			}
			IEnumerator names = PlayScript.Dynamic.GetKeyEnumerator(attributes);
			while (names.MoveNext())
			{
				string name = PSConverter.ToString(names.Current);
				SetParam(name, PSConverter.ToString(PlayScript.Dynamic.GetIndex(attributes, name)));
			}
		}

		/// <summary>
		/// Replaces the written value of a parameter, for every later play of the sequence.
		/// </summary>
		public virtual void OverwriteParam(string name, string value)
		{
			SetParam(name, value);
			if (m_lookedUp != null)
			{
				m_lookedUp.Remove(name);
			}
		}

		public virtual bool IsVariable(string name)
		{
			return m_variables != null && m_variables.ContainsKey(name);
		}

		/// <summary>
		/// Looks up the value of every variable for ability. Returns false when a variable has no
		/// value for it (or there is no ability); that variable then keeps its written "var:"
		/// value.
		/// </summary>
		public virtual bool LookupAbilitySequenceParameters(string ability, RxActor origin)
		{
			if (m_variables == null)
			{
				return true;
			}
			bool success = true;
			m_lookedUp = new Dictionary<string, string>();
			RxAssetCSV abilities = RxGlobalAssets.s_abilitiesCSV;
			if (ability != null && RxMaster.IsPVP() && RxGlobalAssets.s_pvpabilitiesCSV != null && RxGlobalAssets.s_pvpabilitiesCSV.RowExists(ability))
			{
				abilities = RxGlobalAssets.s_pvpabilitiesCSV;
			}
			foreach (KeyValuePair<string, string> variable in m_variables)
			{
				string value = null;
				if (ability != null && abilities != null && abilities.RowExists(ability))
				{
					value = abilities.GetParamValueString(variable.Value, ability, SEQ_PARAM_START_COLUMN_NAME, true);
				}
				if (value == null)
				{
					success = false;
				}
				else
				{
					m_lookedUp[variable.Key] = value;
				}
			}
			return success;
		}

		public virtual string GetString(string name, string defaultValue = null)
		{
			string value = GetValue(name);
			return value != null ? value : defaultValue;
		}

		/// <summary>
		/// The value read as a Number: an empty value is 0 and text that is not a number is NaN.
		/// </summary>
		public virtual double GetNumber(string name, double defaultValue = 0)
		{
			string value = GetValue(name);
			return value != null ? PSConverter.ToNumber(value) : defaultValue;
		}

		public virtual int GetInt(string name, int defaultValue = 0)
		{
			string value = GetValue(name);
			return value != null ? PSConverter.ToInt(value) : defaultValue;
		}

		/// <summary>
		/// "true" and any non-zero number are true; "false", 0 and an empty value are false.
		/// </summary>
		public virtual bool GetBoolean(string name, bool defaultValue = false)
		{
			string value = GetValue(name);
			if (value == null)
			{
				return defaultValue;
			}
			string trimmed = value.Trim().ToLowerInvariant();
			if (trimmed == "true")
			{
				return true;
			}
			if (trimmed == "false" || trimmed.Length == 0)
			{
				return false;
			}
			double number = PSConverter.ToNumber(trimmed);
			return !double.IsNaN(number) && number != 0;
		}

		private void SetParam(string name, string value)
		{
			m_params[name] = value;
			if (value != null && value.StartsWith(VARIABLE_PREFIX, System.StringComparison.Ordinal))
			{
				if (m_variables == null)
				{
					m_variables = new Dictionary<string, string>();
				}
				m_variables[name] = value.Substring(VARIABLE_PREFIX.Length);
			}
			else if (m_variables != null)
			{
				m_variables.Remove(name);
			}
		}

		private string GetValue(string name)
		{
			string value;
			if (name == null)
			{
				return null;
			}
			if (m_lookedUp != null && m_lookedUp.TryGetValue(name, out value))
			{
				return value;
			}
			return m_params.TryGetValue(name, out value) ? value : null;
		}
	}
}
