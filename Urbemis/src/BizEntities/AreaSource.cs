/*
 * Holds the area-source inputs of a project, computes their emissions and reads and writes them as
 * XML. The Settings dictionary acts as a set of on/off flags. CalcEmissions checks each flag: an
 * active module computes its own rows, and an inactive one gets blank rows. It then records every
 * input that differs from a default file and spreads each module's rows over six output lists.
 * ReadXml and WriteXml handle the sections in one fixed order, and the read side expects exactly
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using Urbemis;
using Urbemis.Constants;

namespace Urbemis.BizEntities
{
	/// <summary>
	/// XmlSchemaProvider names GetAreaSourceSchema, which the XML serializer calls to obtain this
	/// type's schema type in place of IXmlSerializable.GetSchema.
	/// </summary>
	[Serializable()]
	[XmlRootAttribute("AreaSourceRoot", Namespace = "http://urbemis.com/schemas/urbemis9", IsNullable = false)]
	[XmlSchemaProvider("GetAreaSourceSchema")]

    public class AreaSource : BizBase, IXmlSerializable
	{
		/// <summary>
		/// ReadXml matches most element names against this namespace. Schema and
		/// GetAreaSourceSchema repeat the same string as literals.
		/// </summary>
		private string _tns = "http://urbemis.com/schemas/urbemis9";

		#region Collections and Objects
		/// <summary>
		/// Keys are NavAction names as strings. CalcEmissions treats a value of 1 as module active
		/// and any other value as inactive. Only ReadXml and SetIndividualSetting fill it, and
		/// CalcEmissions indexes it directly, so a missing key there raises KeyNotFoundException.
		/// </summary>
		private Dictionary<string, int> _settings;
		private AreaSourceNatGas _naturalGas = new AreaSourceNatGas();
		private AreaSourceHearth _hearth = new AreaSourceHearth();
		/// <summary>
		/// Each entry carries a StovePercent share that SumWoodStovePercent adds up.
		/// </summary>
		private List<AreaSourceWoodStoveType> _woodStoves = new List<AreaSourceWoodStoveType>();
		/// <summary>
		/// Here this object, the wood fireplace and the natural gas fireplace are only compared
		/// with the default file to list changes. No emissions are computed from them in this
		/// class.
		/// </summary>
		private AreaSourceWoodStove _woodStoveStats = new AreaSourceWoodStove();
		private AreaSourceWoodFireplace _woodFireplace = new AreaSourceWoodFireplace();
		private AreaSourceNGFireplace _naturalGasFireplace = new AreaSourceNGFireplace();
		private AreaSourceLandscape _landscape = new AreaSourceLandscape();
		private AreaSourceConsumer _consumer = new AreaSourceConsumer();
		private AreaSourceCoating _coating = new AreaSourceCoating();
		/// <summary>
		/// Read and written with the XML but not used by CalcEmissions.
		/// </summary>
		private List<CoatingRule> _coatingRules = new List<CoatingRule>();
		#endregion

		#region Properties
		public AreaSourceNatGas NaturalGas
		{
			get { return _naturalGas; }
			set { _naturalGas = value; }
		}
		public AreaSourceHearth Hearth
		{
			get { return _hearth; }
			set { _hearth = value; }
		}
		public List<AreaSourceWoodStoveType> WoodStoves
		{
			get { return _woodStoves; }
			set { _woodStoves = value; }
		}
		public AreaSourceWoodStove WoodStoveStats
		{
			get { return _woodStoveStats; }
			set { _woodStoveStats = value; }
		}
		public AreaSourceWoodFireplace WoodFireplace
		{
			get { return _woodFireplace; }
			set { _woodFireplace = value; }
		}
		public AreaSourceNGFireplace NaturalGasFireplace
		{
			get { return _naturalGasFireplace; }
			set { _naturalGasFireplace = value; }
		}
		public AreaSourceLandscape Landscape
		{
			get { return _landscape; }
			set { _landscape = value; }
		}
		public AreaSourceConsumer Consumer
		{
			get { return _consumer; }
			set { _consumer = value; }
		}
		public AreaSourceCoating Coating
		{
			get { return _coating; }
			set { _coating = value; }
		}
		public List<CoatingRule> CoatingRules
		{
			get { return _coatingRules; }
			set { _coatingRules = value; }
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so callers can change flags through it even
		/// though there is no setter.
		/// </summary>
		public Dictionary<string, int> Settings
		{
			get { return _settings; }
		}
		#endregion

		/// <summary>
		/// An unknown action raises KeyNotFoundException rather than returning a default.
		/// </summary>
		public int GetIndividualSetting(string action)
		{
			return _settings[action];
		}

		/// <summary>
		/// Adds the key if absent and overwrites it otherwise, so unlike the getter it never fails
		/// on a new action.
		/// </summary>
		public void SetIndividualSetting(string action, int value)
		{
			_settings[action] = value;
		}
		
		#region Default Constructor
		public AreaSource()
		{
			// A new object starts unchanged with no flags. Flags must be loaded or set before
			// CalcEmissions, or its first lookup fails.
			this.BizObjectState = BizObjectStateEnum.unchanged;
            _settings = new Dictionary<string, int>();
		}
		#endregion

		/// <summary>
		/// Wood stove shares are fractions of one. The total is rounded to one decimal place by
		/// DataValidation.CheckSingle, or is 0 where that fails. For example, shares of 0.4 and 0.7
		/// add up to 1.1, which validation rejects as more than 1.
		/// </summary>
		public float SumWoodStovePercent()
		{
			float sumStoves = 0;

			foreach (AreaSourceWoodStoveType stove in _woodStoves)
			{
				sumStoves += stove.StovePercent;
			}

			return DataValidation.CheckSingle(sumStoves, 0, 1);
		}
		
		#region Calculations
		/// <summary>
		/// Returns six rows in the slot order CalcEmissions expects: summer, summer mitigated,
		/// winter, winter mitigated, annual, annual mitigated. All six carry itemDesc and the
		/// values of a freshly constructed item. The first five come from ShallowCopy and the sixth
		/// is the original row.
		/// </summary>
		private OutputAreaSourceDetailItem[] BlankEmissions(string itemDesc)
		{
			OutputAreaSourceDetailItem blankRow = new OutputAreaSourceDetailItem();
			blankRow.ItemDesc = itemDesc;
			OutputAreaSourceDetailItem[] tempEmissions = {blankRow.ShallowCopy(), blankRow.ShallowCopy(), 
				blankRow.ShallowCopy(), blankRow.ShallowCopy(), blankRow.ShallowCopy(), blankRow};

			return tempEmissions;
		}

		/// <summary>
		/// Rebuilds all area-source output in the opened project from scratch and compares inputs
		/// against defaultFile. The method clears every output list first, so calling it again
		/// replaces earlier results instead of appending to them. Each module adds to the summary
		/// lists it is handed. Natural gas and coating get all three, hearth gets winter and
		/// annual, landscape gets summer and annual, and consumer gets none.
		/// </summary>
		public void CalcEmissions(Project openedProject, Project defaultFile)
		{
			// format of pollutant arrays: ROG, NOx, CO, SO2, PM10, PM2.5
			// sets up references for easier data use
			List<OutputTextLineItem> changesToDefaults = openedProject.Output.AreaChangesToDefaults;
			changesToDefaults.Clear();
			// overall emissions
			List<OutputAreaSourceDetailItem> summer = openedProject.Output.AreaSummer;
			summer.Clear();
			List<OutputAreaSourceDetailItem> summerMit = openedProject.Output.AreaSummerMit;
			summerMit.Clear();
			List<OutputAreaSourceDetailItem> winter = openedProject.Output.AreaWinter;
			winter.Clear();
			List<OutputAreaSourceDetailItem> winterMit = openedProject.Output.AreaWinterMit;
			winterMit.Clear();
			List<OutputAreaSourceDetailItem> annual = openedProject.Output.AreaAnnual;
			annual.Clear();
			List<OutputAreaSourceDetailItem> annualMit = openedProject.Output.AreaAnnualMit;
			annualMit.Clear();
			// summary by mitigation measure
			List<OutputAreaSourceMit> summerDesc = openedProject.Output.AreaSummerMitDesc;
			summerDesc.Clear();
			List<OutputAreaSourceMit> winterDesc = openedProject.Output.AreaWinterMitDesc;
			winterDesc.Clear();
			List<OutputAreaSourceMit> annualDesc = openedProject.Output.AreaAnnualMitDesc;
			annualDesc.Clear();

			#region calculations
			// first off, if any particular module is inactive, we need to generate an emission type with all 0s
			OutputAreaSourceDetailItem[] nGEmissions;
			// Each module follows the same pattern. With its flag at 1 it computes its six rows
			// and then appends its own differences from the default module, and with any other
			// value it gets blank rows and reports no changes. For example, AreaNatGas set to 0
			// gives six "Natural Gas" rows from BlankEmissions.
			if (_settings[NavAction.AreaNatGas.ToString()] == 1)
			{
				nGEmissions = _naturalGas.CalcEmissions(openedProject, ref summerDesc, ref winterDesc, ref annualDesc);
				_naturalGas.ChangesToDefaults(defaultFile.AreaSource.NaturalGas, ref changesToDefaults);
			}
			else
			{
				nGEmissions = BlankEmissions("Natural Gas");
			}
			OutputAreaSourceDetailItem[] hearthEmissions;
			if (_settings[NavAction.AreaHearth.ToString()] == 1)
			{
				hearthEmissions = _hearth.CalcEmissions(openedProject, ref winterDesc, ref annualDesc);
				_hearth.ChangesToDefaults(defaultFile.AreaSource.Hearth, ref changesToDefaults);
			}
			else
			{
				hearthEmissions = BlankEmissions("Hearth");
			}

			// These comparisons run whatever the hearth flag is, so changed wood stove or
			// fireplace inputs are reported even when hearth emissions are blanked. They land
			// after the natural gas and hearth change lines and before landscape's. For example, a
			// default of 4 against a project value of 3 yields "changed from 4 cords per year to 3
			// cords per year".
			if (defaultFile.AreaSource.WoodStoveStats.WoodBurned != WoodStoveStats.WoodBurned)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Cords of wood burned per year per wood stove changed from " + defaultFile.AreaSource.WoodStoveStats.WoodBurned.ToString() + " cords per year to " + WoodStoveStats.WoodBurned.ToString() + " cords per year";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.WoodStoveStats.WoodStoveUsage != WoodStoveStats.WoodStoveUsage)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Days used per year per wood stove changed from " + defaultFile.AreaSource.WoodStoveStats.WoodStoveUsage.ToString() + " days to " + WoodStoveStats.WoodStoveUsage.ToString() + " days";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.WoodFireplace.WoodBurned != WoodFireplace.WoodBurned)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Cords of wood burned per year per wood fireplace changed from " + defaultFile.AreaSource.WoodFireplace.WoodBurned.ToString() + " cords per year to " + WoodFireplace.WoodBurned.ToString() + " cords per year";
				changesToDefaults.Add(tempLineItem);
			}
			// The days-per-year figure for wood fireplaces is held in a property named
			// WoodStoveUsage on the fireplace object.
			if (defaultFile.AreaSource.WoodFireplace.WoodStoveUsage != WoodFireplace.WoodStoveUsage)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Days used per year per wood fireplace changed from " + defaultFile.AreaSource.WoodFireplace.WoodStoveUsage.ToString() + " days to " + WoodFireplace.WoodStoveUsage.ToString() + " days";
				changesToDefaults.Add(tempLineItem);
			}
			// The natural gas fireplace is compared field by field, single family first and then
			// multi-family, one text line per differing field.
			if (defaultFile.AreaSource.NaturalGasFireplace.SFUsagePerDay != NaturalGasFireplace.SFUsagePerDay)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Single family natural gas stove/fireplace hours per day per stove changed from " + defaultFile.AreaSource.NaturalGasFireplace.SFUsagePerDay.ToString() + " hours per day to " + NaturalGasFireplace.SFUsagePerDay.ToString() + " hours per day";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.NaturalGasFireplace.SFUsagePerYear != NaturalGasFireplace.SFUsagePerYear)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Single family natural gas stove/fireplace days per year changed from " + defaultFile.AreaSource.NaturalGasFireplace.SFUsagePerYear.ToString() + " days per year to " + NaturalGasFireplace.SFUsagePerYear.ToString() + " days per year";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.NaturalGasFireplace.SFStoveSize != NaturalGasFireplace.SFStoveSize)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Single family natural gas stove/fireplace average btu rating changed from " + defaultFile.AreaSource.NaturalGasFireplace.SFStoveSize.ToString() + " Btus per hour to " + NaturalGasFireplace.SFStoveSize.ToString() + " Btus per hour";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.NaturalGasFireplace.MFUsagePerDay != NaturalGasFireplace.MFUsagePerDay)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Multi-family natural gas stove/fireplace hours per day per stove changed from " + defaultFile.AreaSource.NaturalGasFireplace.MFUsagePerDay.ToString() + " hours per day to " + NaturalGasFireplace.MFUsagePerDay.ToString() + " hours per day";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.NaturalGasFireplace.MFUsagePerYear != NaturalGasFireplace.MFUsagePerYear)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Multi-family natural gas stove/fireplace days per year changed from " + defaultFile.AreaSource.NaturalGasFireplace.MFUsagePerYear.ToString() + " days per year to " + NaturalGasFireplace.MFUsagePerYear.ToString() + " days per year";
				changesToDefaults.Add(tempLineItem);
			}
			if (defaultFile.AreaSource.NaturalGasFireplace.MFStoveSize != NaturalGasFireplace.MFStoveSize)
			{
				OutputTextLineItem tempLineItem = new OutputTextLineItem();
				tempLineItem.ItemDesc = "Multi-family natural gas stove/fireplace average btu rating changed from " + defaultFile.AreaSource.NaturalGasFireplace.MFStoveSize.ToString() + " Btus per hour to " + NaturalGasFireplace.MFStoveSize.ToString() + " Btus per hour";
				changesToDefaults.Add(tempLineItem);
			}
			OutputAreaSourceDetailItem[] landscapeEmissions;
			// Landscape rows are produced only here; the summaries it fills are summer and annual.
			if (_settings[NavAction.AreaLandscape.ToString()] == 1)
			{
				landscapeEmissions = _landscape.CalcEmissions(openedProject, ref summerDesc, ref annualDesc);
				_landscape.ChangesToDefaults(defaultFile.AreaSource.Landscape, ref changesToDefaults);
			}
			else
			{
				landscapeEmissions = BlankEmissions("Landscape");
			}
			OutputAreaSourceDetailItem[] consumerEmissions;
			if (_settings[NavAction.AreaConsumer.ToString()] == 1)
			{
				// Consumer products get only the project and add no mitigation summary lines.
				consumerEmissions = _consumer.CalcEmissions(openedProject);
				_consumer.ChangesToDefaults(defaultFile.AreaSource.Consumer, ref changesToDefaults);
			}
			else
			{
				consumerEmissions = BlankEmissions("Consumer Products");
			}
			OutputAreaSourceDetailItem[] coatingEmissions;
			if (_settings[NavAction.AreaCoating.ToString()] == 1)
			{
				coatingEmissions = _coating.CalcEmissions(openedProject, ref summerDesc, ref winterDesc, ref annualDesc);
				_coating.ChangesToDefaults(defaultFile.AreaSource.Coating, ref changesToDefaults);
			}
			else
			{
				coatingEmissions = BlankEmissions("Architectural Coatings");
			}

			// calc final total emissions
			summer.Add(nGEmissions[0]);
			// Each module array is spread by index, together with the line above: 0 summer, 1
			// summer mitigated, 2 winter, 3 winter mitigated, 4 annual, 5 annual mitigated. A
			// module returning fewer than six rows makes this throw IndexOutOfRangeException.
			summerMit.Add(nGEmissions[1]);
			winter.Add(nGEmissions[2]);
			winterMit.Add(nGEmissions[3]);
			annual.Add(nGEmissions[4]);
			annualMit.Add(nGEmissions[5]);

			// Modules are appended in a fixed order: natural gas, hearth, landscape, consumer
			// products, architectural coatings. Each of the six lists ends with five rows in that
			// order.
			summer.Add(hearthEmissions[0]);
			summerMit.Add(hearthEmissions[1]);
			winter.Add(hearthEmissions[2]);
			winterMit.Add(hearthEmissions[3]);
			annual.Add(hearthEmissions[4]);
			annualMit.Add(hearthEmissions[5]);

			summer.Add(landscapeEmissions[0]);
			summerMit.Add(landscapeEmissions[1]);
			winter.Add(landscapeEmissions[2]);
			winterMit.Add(landscapeEmissions[3]);
			annual.Add(landscapeEmissions[4]);
			annualMit.Add(landscapeEmissions[5]);

			summer.Add(consumerEmissions[0]);
			summerMit.Add(consumerEmissions[1]);
			winter.Add(consumerEmissions[2]);
			winterMit.Add(consumerEmissions[3]);
			annual.Add(consumerEmissions[4]);
			annualMit.Add(consumerEmissions[5]);

			summer.Add(coatingEmissions[0]);
			summerMit.Add(coatingEmissions[1]);
			winter.Add(coatingEmissions[2]);
			winterMit.Add(coatingEmissions[3]);
			annual.Add(coatingEmissions[4]);
			annualMit.Add(coatingEmissions[5]);
			#endregion
		}
		#endregion
		
		#region Xml Serialization
		#region IXmlSerializable Members
		/// <summary>
		/// Not used, since the XmlSchemaProvider attribute supplies the schema.
		/// </summary>
		XmlSchema IXmlSerializable.GetSchema()
		{
			throw new NotImplementedException("GetSchema is not implemented inside XmlSerialization");
		}

		/// <summary>
		/// Reads the sections in the order WriteXml writes them, and each section is optional. A
		/// section that appears out of order fails every later check. The reader is then not at the
		/// root end tag, so the final ReadEndElement throws. Entries are added to the existing
		/// dictionary and lists, which are not cleared first.
		/// </summary>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			try
			{
				reader.ReadStartElement();	// read beyond root element

				#region Setting collection
				// An empty collection written as a self-closing tag is consumed entirely by
				// ReadStartElement. That is why the end tag is read only when at least one Setting
				// was found.
				if (reader.IsStartElement("SettingCollection", _tns))
				{
					reader.ReadStartElement();	//read the start tag now at <SettingCollection>

					if (reader.IsStartElement("Setting"))
					{
						while (reader.IsStartElement("Setting", _tns))
						{
							// The id attribute is taken first, because ReadElementContentAsInt
							// moves the reader past the whole element. Content that is not an
							// integer throws, as does a repeated id through Dictionary.Add.
							string tempId = reader.GetAttribute("id");
							int tempValue = reader.ReadElementContentAsInt("Setting", _tns);	// reads the start and end tag of the element
							_settings.Add(tempId, tempValue);
						}
						reader.ReadEndElement();	//	at </SettingCollection>
					}
				}
				#endregion
				#region Natural Gas
				if (reader.IsStartElement("NaturalGas", _tns))
				{
					((IXmlSerializable)_naturalGas).ReadXml(reader);
				}
				#endregion
				#region Hearth
				if (reader.IsStartElement("Hearth", _tns))
				{
					((IXmlSerializable)_hearth).ReadXml(reader);
				}
				#endregion
				#region WoodStove Collection
				// This check and the first check inside it match by element name only, without the
				// namespace argument used for most other sections.
				if (reader.IsStartElement("WoodStoveCollection"))
				{
					reader.ReadStartElement();	//start tag <WoodStoveCollection>

					if (reader.IsStartElement("WoodStove"))
					{
						// The loop advances only through each child's ReadXml, so it relies on
						// that call moving the reader past its WoodStove element.
						while (reader.IsStartElement("WoodStove", _tns))
						{
							AreaSourceWoodStoveType tempWoodstove = new AreaSourceWoodStoveType();
							((IXmlSerializable)tempWoodstove).ReadXml(reader);
							_woodStoves.Add(tempWoodstove);
						}
						reader.ReadEndElement();	//	at </WoodStoveCollection>
					}
				}
				#endregion
				#region WoodStove Stats
				if (reader.IsStartElement("WoodStoveStats", _tns))
				{
					((IXmlSerializable)_woodStoveStats).ReadXml(reader);
				}
				#endregion
				#region Wood Fireplace
				if (reader.IsStartElement("WoodFireplace", _tns))
				{
					((IXmlSerializable)_woodFireplace).ReadXml(reader);
				}
				#endregion
				#region Natural Gas Fireplace
				if (reader.IsStartElement("NaturalGasFireplace", _tns))
				{
					((IXmlSerializable)_naturalGasFireplace).ReadXml(reader);
				}
				#endregion
				#region Landscape
				if (reader.IsStartElement("Landscape", _tns))
				{
					((IXmlSerializable)_landscape).ReadXml(reader);
				}
				#endregion
				#region Consumer
				if (reader.IsStartElement("Consumer", _tns))
				{
					((IXmlSerializable)_consumer).ReadXml(reader);
				}
				#endregion
				#region Coating
				if (reader.IsStartElement("Coating", _tns))
				{
					((IXmlSerializable)_coating).ReadXml(reader);
				}
				#endregion
				#region Coating Rule Collection
				// Read the same way as the wood stove collection: an empty self-closing collection
				// needs no end-tag read.
				if (reader.IsStartElement("CoatingRuleCollection"))
				{
					reader.ReadStartElement();	// read the starting tag <CoatingRuleCollection>

					if (reader.IsStartElement("CoatingRule"))
					{
						while (reader.IsStartElement("CoatingRule", _tns))
						{
							CoatingRule rule = new CoatingRule();
							((IXmlSerializable)rule).ReadXml(reader);
							_coatingRules.Add(rule);
						}
						reader.ReadEndElement();	//	at </CoatingRuleCollection>
					}
				}
				#endregion

				reader.ReadEndElement();	//	at </Root>
			}
			catch (Exception ex)
			{
				// Every failure inside the read surfaces as InvalidDataException, with the
				// original exception's message appended.
				throw new InvalidDataException("The Area Source portion of the data file is corrupt." + Environment.NewLine +
					"The error is: " + ex.Message);
			}
		}

		/// <summary>
		/// The serializer writes the root element itself, so this method writes only the contents.
		/// Every section is always written, even when empty, in the order ReadXml expects. An empty
		/// collection comes out as a self-closing tag, which ReadXml consumes with ReadStartElement
		/// alone.
		/// </summary>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			#region Setting collection
			writer.WriteStartElement("SettingCollection");

			foreach (KeyValuePair<string,Int32> item in _settings)
			{
				// Setting elements name the namespace explicitly, so they match ReadXml's
				// namespace-qualified check.
				writer.WriteStartElement("Setting", _tns);
				writer.WriteAttributeString("id", item.Key);
				// Written as the string form of the integer, which ReadElementContentAsInt parses
				// back. Entries follow the dictionary's enumeration order.
				writer.WriteValue(item.Value.ToString());
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			#endregion
			#region Natural Gas
			writer.WriteStartElement("NaturalGas");
			((IXmlSerializable)_naturalGas).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Hearth
			writer.WriteStartElement("Hearth");
			((IXmlSerializable)_hearth).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region WoodStove Collection
			writer.WriteStartElement("WoodStoveCollection");

			foreach (AreaSourceWoodStoveType item in _woodStoves)
			{
				writer.WriteStartElement("WoodStove");
				((IXmlSerializable)item).WriteXml(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			#endregion
			#region WoodStove Stats
			writer.WriteStartElement("WoodStoveStats");
			((IXmlSerializable)_woodStoveStats).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Wood Fireplace
			writer.WriteStartElement("WoodFireplace");
			((IXmlSerializable)_woodFireplace).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Natural Gas Fireplace
			writer.WriteStartElement("NaturalGasFireplace");
			((IXmlSerializable)_naturalGasFireplace).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Landscape
			writer.WriteStartElement("Landscape");
			((IXmlSerializable)_landscape).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Consumer
			writer.WriteStartElement("Consumer");
			((IXmlSerializable)_consumer).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Coating
			writer.WriteStartElement("Coating");
			((IXmlSerializable)_coating).WriteXml(writer);
			writer.WriteEndElement();
			#endregion
			#region Coating Rule Collection
			writer.WriteStartElement("CoatingRuleCollection");

			foreach (CoatingRule item in _coatingRules)
			{
				writer.WriteStartElement("CoatingRule");
				((IXmlSerializable)item).WriteXml(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			#endregion
		}
		#endregion

		#region Schema Definitions
		/// <summary>
		/// Builds a new schema object on every access. It declares the AreaSourceRoot element of
		/// type AreaSourceType, whose sequence lists one element, Setting, typed by name as
		/// SingleBitType in the same namespace.
		/// </summary>
		public static XmlSchema Schema
		{
			get
			{
				string tns = "http://urbemis.com/schemas/urbemis9";

				XmlSchema schema = new XmlSchema();
				schema.TargetNamespace = tns;
				schema.ElementFormDefault = XmlSchemaForm.Qualified;

				/* root element */
				XmlSchemaElement rootElement = new XmlSchemaElement();
				rootElement.Name = "AreaSourceRoot";
				rootElement.SchemaTypeName = new XmlQualifiedName("AreaSourceType", tns);
				schema.Items.Add(rootElement);

				/* complex type */
				XmlSchemaComplexType complex = new XmlSchemaComplexType();
				complex.Name = "AreaSourceType";

				schema.Items.Add(complex);

				/* top-level sequence model */
				XmlSchemaSequence seq = new XmlSchemaSequence();
				complex.Particle = seq;

				/* define nested element */
				XmlSchemaElement xse = new XmlSchemaElement();
				xse.Name = "Setting";
				xse.SchemaTypeName = new XmlQualifiedName("SingleBitType", tns);
				seq.Items.Add(xse);

				return schema;
			}
		}
		/// <summary>
		/// Called through the XmlSchemaProvider attribute. It adds the schema to the set and
		/// returns the type found under the AreaSourceType qualified name.
		/// </summary>
		public static XmlSchemaComplexType GetAreaSourceSchema(XmlSchemaSet xs)
		{
			XmlSchema s = Schema;
			xs.Add(s);
			return (XmlSchemaComplexType)s.SchemaTypes[new XmlQualifiedName("AreaSourceType", "http://urbemis.com/schemas/urbemis9")];
		}
		#endregion
		#endregion
	}
}
