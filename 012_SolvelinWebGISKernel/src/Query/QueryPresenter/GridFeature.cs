/*
 * Wraps the attributes of one query result feature in a fixed set of typed, numbered properties:
 * N1–N50 as nullable doubles, D1–D50 as GridDateTimeMember and S1–S150 as strings.
 * LinkFieldsToProperties walks a layer's field list and gives each distinct field name a slot key,
 * made of a type letter and a per-type counter. The map it returns has the same shape the
 * constructor takes as Converter. The constructor uses that map to copy each feature's matching
 * attribute values into Attributes under their slot keys, and records the reverse slot-to-field
 * names in OriginalAttributeNames. Every property getter reads the stored value and converts it
 * again on each read, while setters write back only into slots the constructor already filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using ESRI.ArcGIS.Client.Tasks;

using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Query.QueryPresenter
{
    /// <summary>
    /// Idealne bychom mohli dedit od BindingList<T>, ale tady to bohužel nejde - protože BindingList<T> vyžaduje, aby výsledný typ byl třída, která má bezparametrický konstruktor. V tomto případě ale máme konstruktor s parametry.
    /// </summary>
    public class GridFeature : OutputFeature
    {
        #region konstruktory
        /// <summary>
        /// Takes one feature's raw attributes and stores each one whose field name appears in
        /// Converter under its slot key, for example AREA → N2. An attribute with no entry in
        /// Converter is dropped, so no property can reach it. Values are stored exactly as given,
        /// and conversion to double, date or text happens only when a property is read.
        /// </summary>
        public GridFeature(Dictionary<string, string> Converter, IDictionary<string, object> GraphicAttributes)
        {
            // A fresh map is made for every feature, so it holds only this feature's slot-to-field
            // pairs. Dictionary.Add throws on a duplicate key, which a map from
            // LinkFieldsToProperties cannot cause, because each field name there gets its own
            // counter value.
            OriginalAttributeNames = new Dictionary<string, string>();

            foreach (KeyValuePair<string, object> iKvp in GraphicAttributes)
            {
                // With a map built by LinkFieldsToProperties the key comparison is the default,
                // case-sensitive one, so an attribute named "Area" does not match a field named
                // "AREA" and is left out.
                if (Converter.ContainsKey(iKvp.Key))
                {
                    // The pair is stored reversed, with the slot as key and the original field
                    // name as value, so code that holds a property name such as "N2" can find the
                    // source field "AREA".
                    OriginalAttributeNames.Add(Converter[iKvp.Key], iKvp.Key);
                    // The slot key is the same string the matching property passes to its getter,
                    // so the N2 property reads exactly this entry.
                    this.Attributes.Add(Converter[iKvp.Key], iKvp.Value);
                }
            }
        }

        #endregion

        #region selektory
        /// <summary>
        /// Reads a numeric slot as double?. A missing key, a null value, empty text or text that
        /// does not parse all give null. The stored value is first turned into text with ToString
        /// and then parsed, so a boxed int, a boxed double and a numeric string all go through the
        /// same path.
        /// </summary>
        private double? GetValueAsDouble(string Key)
        {
            // NaN marks "no value" inside this method and is turned into null at the return, so
            // every early failure only needs to leave or put NaN here.
            double dRet = double.NaN;
            // Only InvalidCastException is caught; any other exception from ToString on the stored
            // value reaches the caller.
            try
            {
                // A key that the constructor never filled, because the layer had fewer numeric
                // fields than this slot number, leaves dRet at NaN, so the property reads as null.
                if (this.Attributes.ContainsKey(Key))
                {
                    string sAttribute;
                    // The null check has to come before ToString, which would throw
                    // NullReferenceException on a null attribute value.
                    sAttribute = (this.Attributes[Key] == null) ? null : this.Attributes[Key].ToString();
                    if (!string.IsNullOrEmpty(sAttribute))
                    {
                        //Jinak se při textu s čárkou misto tečky jedno vrátí null. Takový stav se možná v budoucnu na odstraní sám od sebe (?)
                        sAttribute = sAttribute.Replace(",", ".");
                        // Parsing uses the invariant culture after the comma was swapped for a
                        // dot, so "12,5" becomes "12.5" and gives 12.5 whatever the thread culture
                        // is. TryParse writes 0 into dRet when it fails, which is why dRet is set
                        // back to NaN here; without that, text such as "abc" would read as 0
                        // instead of null.
                        if (!double.TryParse(sAttribute, NumberStyles.Number, CultureInfo.InvariantCulture, out dRet)) dRet = double.NaN;
                    }
                }
            }
            catch (InvalidCastException)
            {
                //Nemelo by se nikdy stat
            }
            // NaN is mapped to null, so callers see either a real number or no value, never NaN.
            return ((double.IsNaN(dRet)) ? null : (double?) dRet);
        }

        /// <summary>
        /// Reads a date slot and always returns a new GridDateTimeMember, never null. A stored
        /// DateTime is passed on as it is. Anything else, including a GridDateTimeMember that a D
        /// setter stored, goes through Convert.ToString and is handed over as text. A missing key
        /// returns the member exactly as its constructor left it, with no SetValue call made.
        /// </summary>
        private GridDateTimeMember GetValueAsDateTime(string Key)
        {
            // The member is built anew on every read, so changing the returned object does not
            // change Attributes unless it is assigned back through the property setter.
            var dRet = new GridDateTimeMember();
            if (this.Attributes.ContainsKey(Key))
            {
                var oAttrib = this.Attributes[Key];
                // Only a value that is already a DateTime takes the typed overload. Other stored
                // types, such as a string or a GridDateTimeMember, fall to the text branch.
                if (oAttrib is DateTime)
                {
                    // The stored DateTime is passed without any time zone or culture conversion
                    // here.
                    dRet.SetValue((DateTime)this.Attributes[Key]);
                }
                else
                {
                    // Convert.ToString returns a string unchanged and gives an empty string for
                    // null, so a present key holding null still calls SetValue with "" rather than
                    // skipping the call.
                    dRet.SetValue(Convert.ToString(this.Attributes[Key]));
                }
            }
            // The result is returned whether or not the key existed, so binding to an unused D
            // slot gets an empty member rather than null.
            return dRet;
        }

        /// <summary>
        /// Reads a text slot. It returns null when the key is missing or its value is null, and
        /// otherwise the value's ToString. A number or date stored in an S slot, such as a GUID
        /// field or a domain-coded field, therefore comes back in the default ToString form for its
        /// type and the current culture.
        /// </summary>
        private string GetValueAsString(string Key)
        {
            string sRet = null;
            // Both checks are needed: ContainsKey avoids a lookup exception for slots the
            // constructor never filled, and the null check avoids calling ToString on null.
            if (this.Attributes.ContainsKey(Key) && this.Attributes[Key]!=null)
            {
                sRet = this.Attributes[Key].ToString();
            }
            // An empty string stored in the slot is returned as "", not null; only a missing or
            // null value gives null.
            return sRet;
        }

        /// <summary>
        /// Writes only into slots that already exist. Setting S5 on a feature whose fields filled
        /// only S1–S4 does nothing, and a later read of S5 still gives null. The value is stored as
        /// given, as a boxed double?, a GridDateTimeMember or a string, and the matching getter
        /// converts it again on the next read.
        /// </summary>
        private void SetValue(string Key, object Value)
        {
            // No new keys are ever added here, so the set of slots a feature has stays fixed by
            // its constructor.
            if (this.Attributes.ContainsKey(Key))
            {
                this.Attributes[Key] = Value;
            }
        }
        #endregion

        #region vlastnosti
        /// <summary>
        /// The N properties cover slots N1–N50, the keys that LinkFieldsToProperties gives to
        /// Double, Integer, OID, Single and SmallInteger fields. A value written through a setter
        /// is stored as a boxed double and read back through ToString in the current culture. Under
        /// a culture with a decimal comma, 2.5 becomes "2,5", the comma is replaced with a dot, and
        /// the getter returns 2.5 again. Only N1–N50 exist, and the counter in
        /// LinkFieldsToProperties has no cap, so a 51st numeric field gets key N51, which the
        /// constructor stores but no property reads.
        /// </summary>
        public double? N1 { get { return GetValueAsDouble("N1"); } set { SetValue("N1",  value);} }
        public double? N2 { get { return GetValueAsDouble("N2"); } set { SetValue("N2",  value);} }
        public double? N3 { get { return GetValueAsDouble("N3"); } set { SetValue("N3",  value);} }
        public double? N4 { get { return GetValueAsDouble("N4"); } set { SetValue("N4",  value);} }
        public double? N5 { get { return GetValueAsDouble("N5"); } set { SetValue("N5",  value);} }
        public double? N6 { get { return GetValueAsDouble("N6"); } set { SetValue("N6",  value);} }
        public double? N7 { get { return GetValueAsDouble("N7"); } set { SetValue("N7",  value);} }
        public double? N8 { get { return GetValueAsDouble("N8"); } set { SetValue("N8",  value);} }
        public double? N9 { get { return GetValueAsDouble("N9"); } set { SetValue("N9",  value);} }
        public double? N10 { get { return GetValueAsDouble("N10"); } set { SetValue("N10", value);} }
        public double? N11 { get { return GetValueAsDouble("N11"); } set { SetValue("N11", value);} }
        public double? N12 { get { return GetValueAsDouble("N12"); } set { SetValue("N12", value);} }
        public double? N13 { get { return GetValueAsDouble("N13"); } set { SetValue("N13", value);} }
        public double? N14 { get { return GetValueAsDouble("N14"); } set { SetValue("N14", value);} }
        public double? N15 { get { return GetValueAsDouble("N15"); } set { SetValue("N15", value);} }
        public double? N16 { get { return GetValueAsDouble("N16"); } set { SetValue("N16", value);} }
        public double? N17 { get { return GetValueAsDouble("N17"); } set { SetValue("N17", value);} }
        public double? N18 { get { return GetValueAsDouble("N18"); } set { SetValue("N18", value);} }
        public double? N19 { get { return GetValueAsDouble("N19"); } set { SetValue("N19", value);} }
        public double? N20 { get { return GetValueAsDouble("N20"); } set { SetValue("N20", value);} }
        public double? N21 { get { return GetValueAsDouble("N21"); } set { SetValue("N21", value);} }
        public double? N22 { get { return GetValueAsDouble("N22"); } set { SetValue("N22", value);} }
        public double? N23 { get { return GetValueAsDouble("N23"); } set { SetValue("N23", value);} }
        public double? N24 { get { return GetValueAsDouble("N24"); } set { SetValue("N24", value);} }
        public double? N25 { get { return GetValueAsDouble("N25"); } set { SetValue("N25", value);} }
        public double? N26 { get { return GetValueAsDouble("N26"); } set { SetValue("N26", value);} }
        public double? N27 { get { return GetValueAsDouble("N27"); } set { SetValue("N27", value);} }
        public double? N28 { get { return GetValueAsDouble("N28"); } set { SetValue("N28", value);} }
        public double? N29 { get { return GetValueAsDouble("N29"); } set { SetValue("N29", value);} }
        public double? N30 { get { return GetValueAsDouble("N30"); } set { SetValue("N30", value);} }
        public double? N31 { get { return GetValueAsDouble("N31"); } set { SetValue("N31", value);} }
        public double? N32 { get { return GetValueAsDouble("N32"); } set { SetValue("N32", value);} }
        public double? N33 { get { return GetValueAsDouble("N33"); } set { SetValue("N33", value);} }
        public double? N34 { get { return GetValueAsDouble("N34"); } set { SetValue("N34", value);} }
        public double? N35 { get { return GetValueAsDouble("N35"); } set { SetValue("N35", value);} }
        public double? N36 { get { return GetValueAsDouble("N36"); } set { SetValue("N36", value);} }
        public double? N37 { get { return GetValueAsDouble("N37"); } set { SetValue("N37", value);} }
        public double? N38 { get { return GetValueAsDouble("N38"); } set { SetValue("N38", value);} }
        public double? N39 { get { return GetValueAsDouble("N39"); } set { SetValue("N39", value);} }
        public double? N40 { get { return GetValueAsDouble("N40"); } set { SetValue("N40", value);} }
        public double? N41 { get { return GetValueAsDouble("N41"); } set { SetValue("N41", value);} }
        public double? N42 { get { return GetValueAsDouble("N42"); } set { SetValue("N42", value);} }
        public double? N43 { get { return GetValueAsDouble("N43"); } set { SetValue("N43", value);} }
        public double? N44 { get { return GetValueAsDouble("N44"); } set { SetValue("N44", value);} }
        public double? N45 { get { return GetValueAsDouble("N45"); } set { SetValue("N45", value);} }
        public double? N46 { get { return GetValueAsDouble("N46"); } set { SetValue("N46", value);} }
        public double? N47 { get { return GetValueAsDouble("N47"); } set { SetValue("N47", value);} }
        public double? N48 { get { return GetValueAsDouble("N48"); } set { SetValue("N48", value);} }
        public double? N49 { get { return GetValueAsDouble("N49"); } set { SetValue("N49", value);} }
        public double? N50 { get { return GetValueAsDouble("N50"); } set { SetValue("N50", value);} }

        /// <summary>
        /// The D properties cover slots D1–D50, the keys given to Date fields. A setter stores the
        /// GridDateTimeMember object itself, so the next read goes through the text branch of
        /// GetValueAsDateTime and rebuilds a new member from that object's ToString. A 51st Date
        /// field gets D51, which no property reads.
        /// </summary>
        public GridDateTimeMember D1 { get { return GetValueAsDateTime("D1"); } set { SetValue("D1", value); } }
        public GridDateTimeMember D2 { get { return GetValueAsDateTime("D2"); } set { SetValue("D2", value); } }
        public GridDateTimeMember D3 { get { return GetValueAsDateTime("D3"); } set { SetValue("D3", value); } }
        public GridDateTimeMember D4 { get { return GetValueAsDateTime("D4"); } set { SetValue("D4", value); } }
        public GridDateTimeMember D5 { get { return GetValueAsDateTime("D5"); } set { SetValue("D5", value); } }
        public GridDateTimeMember D6 { get { return GetValueAsDateTime("D6"); } set { SetValue("D6", value); } }
        public GridDateTimeMember D7 { get { return GetValueAsDateTime("D7"); } set { SetValue("D7", value); } }
        public GridDateTimeMember D8 { get { return GetValueAsDateTime("D8"); } set { SetValue("D8", value); } }
        public GridDateTimeMember D9 { get { return GetValueAsDateTime("D9"); } set { SetValue("D9", value); } }
        public GridDateTimeMember D10 { get { return GetValueAsDateTime("D10"); } set { SetValue("D10", value); } }
        public GridDateTimeMember D11 { get { return GetValueAsDateTime("D11"); } set { SetValue("D11", value); } }
        public GridDateTimeMember D12 { get { return GetValueAsDateTime("D12"); } set { SetValue("D12", value); } }
        public GridDateTimeMember D13 { get { return GetValueAsDateTime("D13"); } set { SetValue("D13", value); } }
        public GridDateTimeMember D14 { get { return GetValueAsDateTime("D14"); } set { SetValue("D14", value); } }
        public GridDateTimeMember D15 { get { return GetValueAsDateTime("D15"); } set { SetValue("D15", value); } }
        public GridDateTimeMember D16 { get { return GetValueAsDateTime("D16"); } set { SetValue("D16", value); } }
        public GridDateTimeMember D17 { get { return GetValueAsDateTime("D17"); } set { SetValue("D17", value); } }
        public GridDateTimeMember D18 { get { return GetValueAsDateTime("D18"); } set { SetValue("D18", value); } }
        public GridDateTimeMember D19 { get { return GetValueAsDateTime("D19"); } set { SetValue("D19", value); } }
        public GridDateTimeMember D20 { get { return GetValueAsDateTime("D20"); } set { SetValue("D20", value); } }
        public GridDateTimeMember D21 { get { return GetValueAsDateTime("D21"); } set { SetValue("D21", value); } }
        public GridDateTimeMember D22 { get { return GetValueAsDateTime("D22"); } set { SetValue("D22", value); } }
        public GridDateTimeMember D23 { get { return GetValueAsDateTime("D23"); } set { SetValue("D23", value); } }
        public GridDateTimeMember D24 { get { return GetValueAsDateTime("D24"); } set { SetValue("D24", value); } }
        public GridDateTimeMember D25 { get { return GetValueAsDateTime("D25"); } set { SetValue("D25", value); } }
        public GridDateTimeMember D26 { get { return GetValueAsDateTime("D26"); } set { SetValue("D26", value); } }
        public GridDateTimeMember D27 { get { return GetValueAsDateTime("D27"); } set { SetValue("D27", value); } }
        public GridDateTimeMember D28 { get { return GetValueAsDateTime("D28"); } set { SetValue("D28", value); } }
        public GridDateTimeMember D29 { get { return GetValueAsDateTime("D29"); } set { SetValue("D29", value); } }
        public GridDateTimeMember D30 { get { return GetValueAsDateTime("D30"); } set { SetValue("D30", value); } }
        public GridDateTimeMember D31 { get { return GetValueAsDateTime("D31"); } set { SetValue("D31", value); } }
        public GridDateTimeMember D32 { get { return GetValueAsDateTime("D32"); } set { SetValue("D32", value); } }
        public GridDateTimeMember D33 { get { return GetValueAsDateTime("D33"); } set { SetValue("D33", value); } }
        public GridDateTimeMember D34 { get { return GetValueAsDateTime("D34"); } set { SetValue("D34", value); } }
        public GridDateTimeMember D35 { get { return GetValueAsDateTime("D35"); } set { SetValue("D35", value); } }
        public GridDateTimeMember D36 { get { return GetValueAsDateTime("D36"); } set { SetValue("D36", value); } }
        public GridDateTimeMember D37 { get { return GetValueAsDateTime("D37"); } set { SetValue("D37", value); } }
        public GridDateTimeMember D38 { get { return GetValueAsDateTime("D38"); } set { SetValue("D38", value); } }
        public GridDateTimeMember D39 { get { return GetValueAsDateTime("D39"); } set { SetValue("D39", value); } }
        public GridDateTimeMember D40 { get { return GetValueAsDateTime("D40"); } set { SetValue("D40", value); } }
        public GridDateTimeMember D41 { get { return GetValueAsDateTime("D41"); } set { SetValue("D41", value); } }
        public GridDateTimeMember D42 { get { return GetValueAsDateTime("D42"); } set { SetValue("D42", value); } }
        public GridDateTimeMember D43 { get { return GetValueAsDateTime("D43"); } set { SetValue("D43", value); } }
        public GridDateTimeMember D44 { get { return GetValueAsDateTime("D44"); } set { SetValue("D44", value); } }
        public GridDateTimeMember D45 { get { return GetValueAsDateTime("D45"); } set { SetValue("D45", value); } }
        public GridDateTimeMember D46 { get { return GetValueAsDateTime("D46"); } set { SetValue("D46", value); } }
        public GridDateTimeMember D47 { get { return GetValueAsDateTime("D47"); } set { SetValue("D47", value); } }
        public GridDateTimeMember D48 { get { return GetValueAsDateTime("D48"); } set { SetValue("D48", value); } }
        public GridDateTimeMember D49 { get { return GetValueAsDateTime("D49"); } set { SetValue("D49", value); } }
        public GridDateTimeMember D50 { get { return GetValueAsDateTime("D50"); } set { SetValue("D50", value); } }

        /// <summary>
        /// The S properties cover slots S1–S150. These go to String fields, to every field type not
        /// sent to N or D, and to any field with DomainValues when cUseDomains is true. A 151st
        /// such field gets S151, which no property reads.
        /// </summary>
        public string S1 { get { return GetValueAsString("S1"); } set { SetValue("S1", value); } }
        public string S2 { get { return GetValueAsString("S2"); } set { SetValue("S2", value); } }
        public string S3 { get { return GetValueAsString("S3"); } set { SetValue("S3", value); } }
        public string S4 { get { return GetValueAsString("S4"); } set { SetValue("S4", value); } }
        public string S5 { get { return GetValueAsString("S5"); } set { SetValue("S5", value); } }
        public string S6 { get { return GetValueAsString("S6"); } set { SetValue("S6", value); } }
        public string S7 { get { return GetValueAsString("S7"); } set { SetValue("S7", value); } }
        public string S8 { get { return GetValueAsString("S8"); } set { SetValue("S8", value); } }
        public string S9 { get { return GetValueAsString("S9"); } set { SetValue("S9", value); } }
        public string S10 { get { return GetValueAsString("S10"); } set { SetValue("S10", value); } }
        public string S11 { get { return GetValueAsString("S11"); } set { SetValue("S11", value); } }
        public string S12 { get { return GetValueAsString("S12"); } set { SetValue("S12", value); } }
        public string S13 { get { return GetValueAsString("S13"); } set { SetValue("S13", value); } }
        public string S14 { get { return GetValueAsString("S14"); } set { SetValue("S14", value); } }
        public string S15 { get { return GetValueAsString("S15"); } set { SetValue("S15", value); } }
        public string S16 { get { return GetValueAsString("S16"); } set { SetValue("S16", value); } }
        public string S17 { get { return GetValueAsString("S17"); } set { SetValue("S17", value); } }
        public string S18 { get { return GetValueAsString("S18"); } set { SetValue("S18", value); } }
        public string S19 { get { return GetValueAsString("S19"); } set { SetValue("S19", value); } }
        public string S20 { get { return GetValueAsString("S20"); } set { SetValue("S20", value); } }
        public string S21 { get { return GetValueAsString("S21"); } set { SetValue("S21", value); } }
        public string S22 { get { return GetValueAsString("S22"); } set { SetValue("S22", value); } }
        public string S23 { get { return GetValueAsString("S23"); } set { SetValue("S23", value); } }
        public string S24 { get { return GetValueAsString("S24"); } set { SetValue("S24", value); } }
        public string S25 { get { return GetValueAsString("S25"); } set { SetValue("S25", value); } }
        public string S26 { get { return GetValueAsString("S26"); } set { SetValue("S26", value); } }
        public string S27 { get { return GetValueAsString("S27"); } set { SetValue("S27", value); } }
        public string S28 { get { return GetValueAsString("S28"); } set { SetValue("S28", value); } }
        public string S29 { get { return GetValueAsString("S29"); } set { SetValue("S29", value); } }
        public string S30 { get { return GetValueAsString("S30"); } set { SetValue("S30", value); } }
        public string S31 { get { return GetValueAsString("S31"); } set { SetValue("S31", value); } }
        public string S32 { get { return GetValueAsString("S32"); } set { SetValue("S32", value); } }
        public string S33 { get { return GetValueAsString("S33"); } set { SetValue("S33", value); } }
        public string S34 { get { return GetValueAsString("S34"); } set { SetValue("S34", value); } }
        public string S35 { get { return GetValueAsString("S35"); } set { SetValue("S35", value); } }
        public string S36 { get { return GetValueAsString("S36"); } set { SetValue("S36", value); } }
        public string S37 { get { return GetValueAsString("S37"); } set { SetValue("S37", value); } }
        public string S38 { get { return GetValueAsString("S38"); } set { SetValue("S38", value); } }
        public string S39 { get { return GetValueAsString("S39"); } set { SetValue("S39", value); } }
        public string S40 { get { return GetValueAsString("S40"); } set { SetValue("S40", value); } }
        public string S41 { get { return GetValueAsString("S41"); } set { SetValue("S41", value); } }
        public string S42 { get { return GetValueAsString("S42"); } set { SetValue("S42", value); } }
        public string S43 { get { return GetValueAsString("S43"); } set { SetValue("S43", value); } }
        public string S44 { get { return GetValueAsString("S44"); } set { SetValue("S44", value); } }
        public string S45 { get { return GetValueAsString("S45"); } set { SetValue("S45", value); } }
        public string S46 { get { return GetValueAsString("S46"); } set { SetValue("S46", value); } }
        public string S47 { get { return GetValueAsString("S47"); } set { SetValue("S47", value); } }
        public string S48 { get { return GetValueAsString("S48"); } set { SetValue("S48", value); } }
        public string S49 { get { return GetValueAsString("S49"); } set { SetValue("S49", value); } }
        public string S50 { get { return GetValueAsString("S50"); } set { SetValue("S50", value); } }
        public string S51 { get { return GetValueAsString("S51"); } set { SetValue("S51", value); } }
        public string S52 { get { return GetValueAsString("S52"); } set { SetValue("S52", value); } }
        public string S53 { get { return GetValueAsString("S53"); } set { SetValue("S53", value); } }
        public string S54 { get { return GetValueAsString("S54"); } set { SetValue("S54", value); } }
        public string S55 { get { return GetValueAsString("S55"); } set { SetValue("S55", value); } }
        public string S56 { get { return GetValueAsString("S56"); } set { SetValue("S56", value); } }
        public string S57 { get { return GetValueAsString("S57"); } set { SetValue("S57", value); } }
        public string S58 { get { return GetValueAsString("S58"); } set { SetValue("S58", value); } }
        public string S59 { get { return GetValueAsString("S59"); } set { SetValue("S59", value); } }
        public string S60 { get { return GetValueAsString("S60"); } set { SetValue("S60", value); } }
        public string S61 { get { return GetValueAsString("S61"); } set { SetValue("S61", value); } }
        public string S62 { get { return GetValueAsString("S62"); } set { SetValue("S62", value); } }
        public string S63 { get { return GetValueAsString("S63"); } set { SetValue("S63", value); } }
        public string S64 { get { return GetValueAsString("S64"); } set { SetValue("S64", value); } }
        public string S65 { get { return GetValueAsString("S65"); } set { SetValue("S65", value); } }
        public string S66 { get { return GetValueAsString("S66"); } set { SetValue("S66", value); } }
        public string S67 { get { return GetValueAsString("S67"); } set { SetValue("S67", value); } }
        public string S68 { get { return GetValueAsString("S68"); } set { SetValue("S68", value); } }
        public string S69 { get { return GetValueAsString("S69"); } set { SetValue("S69", value); } }
        public string S70 { get { return GetValueAsString("S70"); } set { SetValue("S70", value); } }
        public string S71 { get { return GetValueAsString("S71"); } set { SetValue("S71", value); } }
        public string S72 { get { return GetValueAsString("S72"); } set { SetValue("S72", value); } }
        public string S73 { get { return GetValueAsString("S73"); } set { SetValue("S73", value); } }
        public string S74 { get { return GetValueAsString("S74"); } set { SetValue("S74", value); } }
        public string S75 { get { return GetValueAsString("S75"); } set { SetValue("S75", value); } }
        public string S76 { get { return GetValueAsString("S76"); } set { SetValue("S76", value); } }
        public string S77 { get { return GetValueAsString("S77"); } set { SetValue("S77", value); } }
        public string S78 { get { return GetValueAsString("S78"); } set { SetValue("S78", value); } }
        public string S79 { get { return GetValueAsString("S79"); } set { SetValue("S79", value); } }
        public string S80 { get { return GetValueAsString("S80"); } set { SetValue("S80", value); } }
        public string S81 { get { return GetValueAsString("S81"); } set { SetValue("S81", value); } }
        public string S82 { get { return GetValueAsString("S82"); } set { SetValue("S82", value); } }
        public string S83 { get { return GetValueAsString("S83"); } set { SetValue("S83", value); } }
        public string S84 { get { return GetValueAsString("S84"); } set { SetValue("S84", value); } }
        public string S85 { get { return GetValueAsString("S85"); } set { SetValue("S85", value); } }
        public string S86 { get { return GetValueAsString("S86"); } set { SetValue("S86", value); } }
        public string S87 { get { return GetValueAsString("S87"); } set { SetValue("S87", value); } }
        public string S88 { get { return GetValueAsString("S88"); } set { SetValue("S88", value); } }
        public string S89 { get { return GetValueAsString("S89"); } set { SetValue("S89", value); } }
        public string S90 { get { return GetValueAsString("S90"); } set { SetValue("S90", value); } }
        public string S91 { get { return GetValueAsString("S91"); } set { SetValue("S91", value); } }
        public string S92 { get { return GetValueAsString("S92"); } set { SetValue("S92", value); } }
        public string S93 { get { return GetValueAsString("S93"); } set { SetValue("S93", value); } }
        public string S94 { get { return GetValueAsString("S94"); } set { SetValue("S94", value); } }
        public string S95 { get { return GetValueAsString("S95"); } set { SetValue("S95", value); } }
        public string S96 { get { return GetValueAsString("S96"); } set { SetValue("S96", value); } }
        public string S97 { get { return GetValueAsString("S97"); } set { SetValue("S97", value); } }
        public string S98 { get { return GetValueAsString("S98"); } set { SetValue("S98", value); } }
        public string S99 { get { return GetValueAsString("S99"); } set { SetValue("S99", value); } }
        public string S100 { get { return GetValueAsString("S100"); } set { SetValue("S100", value); } }
        public string S101 { get { return GetValueAsString("S101"); } set { SetValue("S101", value); } }
        public string S102 { get { return GetValueAsString("S102"); } set { SetValue("S102", value); } }
        public string S103 { get { return GetValueAsString("S103"); } set { SetValue("S103", value); } }
        public string S104 { get { return GetValueAsString("S104"); } set { SetValue("S104", value); } }
        public string S105 { get { return GetValueAsString("S105"); } set { SetValue("S105", value); } }
        public string S106 { get { return GetValueAsString("S106"); } set { SetValue("S106", value); } }
        public string S107 { get { return GetValueAsString("S107"); } set { SetValue("S107", value); } }
        public string S108 { get { return GetValueAsString("S108"); } set { SetValue("S108", value); } }
        public string S109 { get { return GetValueAsString("S109"); } set { SetValue("S109", value); } }
        public string S110 { get { return GetValueAsString("S110"); } set { SetValue("S110", value); } }
        public string S111 { get { return GetValueAsString("S111"); } set { SetValue("S111", value); } }
        public string S112 { get { return GetValueAsString("S112"); } set { SetValue("S112", value); } }
        public string S113 { get { return GetValueAsString("S113"); } set { SetValue("S113", value); } }
        public string S114 { get { return GetValueAsString("S114"); } set { SetValue("S114", value); } }
        public string S115 { get { return GetValueAsString("S115"); } set { SetValue("S115", value); } }
        public string S116 { get { return GetValueAsString("S116"); } set { SetValue("S116", value); } }
        public string S117 { get { return GetValueAsString("S117"); } set { SetValue("S117", value); } }
        public string S118 { get { return GetValueAsString("S118"); } set { SetValue("S118", value); } }
        public string S119 { get { return GetValueAsString("S119"); } set { SetValue("S119", value); } }
        public string S120 { get { return GetValueAsString("S120"); } set { SetValue("S120", value); } }
        public string S121 { get { return GetValueAsString("S121"); } set { SetValue("S121", value); } }
        public string S122 { get { return GetValueAsString("S122"); } set { SetValue("S122", value); } }
        public string S123 { get { return GetValueAsString("S123"); } set { SetValue("S123", value); } }
        public string S124 { get { return GetValueAsString("S124"); } set { SetValue("S124", value); } }
        public string S125 { get { return GetValueAsString("S125"); } set { SetValue("S125", value); } }
        public string S126 { get { return GetValueAsString("S126"); } set { SetValue("S126", value); } }
        public string S127 { get { return GetValueAsString("S127"); } set { SetValue("S127", value); } }
        public string S128 { get { return GetValueAsString("S128"); } set { SetValue("S128", value); } }
        public string S129 { get { return GetValueAsString("S129"); } set { SetValue("S129", value); } }
        public string S130 { get { return GetValueAsString("S130"); } set { SetValue("S130", value); } }
        public string S131 { get { return GetValueAsString("S131"); } set { SetValue("S131", value); } }
        public string S132 { get { return GetValueAsString("S132"); } set { SetValue("S132", value); } }
        public string S133 { get { return GetValueAsString("S133"); } set { SetValue("S133", value); } }
        public string S134 { get { return GetValueAsString("S134"); } set { SetValue("S134", value); } }
        public string S135 { get { return GetValueAsString("S135"); } set { SetValue("S135", value); } }
        public string S136 { get { return GetValueAsString("S136"); } set { SetValue("S136", value); } }
        public string S137 { get { return GetValueAsString("S137"); } set { SetValue("S137", value); } }
        public string S138 { get { return GetValueAsString("S138"); } set { SetValue("S138", value); } }
        public string S139 { get { return GetValueAsString("S139"); } set { SetValue("S139", value); } }
        public string S140 { get { return GetValueAsString("S140"); } set { SetValue("S140", value); } }
        public string S141 { get { return GetValueAsString("S141"); } set { SetValue("S141", value); } }
        public string S142 { get { return GetValueAsString("S142"); } set { SetValue("S142", value); } }
        public string S143 { get { return GetValueAsString("S143"); } set { SetValue("S143", value); } }
        public string S144 { get { return GetValueAsString("S144"); } set { SetValue("S144", value); } }
        public string S145 { get { return GetValueAsString("S145"); } set { SetValue("S145", value); } }
        public string S146 { get { return GetValueAsString("S146"); } set { SetValue("S146", value); } }
        public string S147 { get { return GetValueAsString("S147"); } set { SetValue("S147", value); } }
        public string S148 { get { return GetValueAsString("S148"); } set { SetValue("S148", value); } }
        public string S149 { get { return GetValueAsString("S149"); } set { SetValue("S149", value); } }
        public string S150 { get { return GetValueAsString("S150"); } set { SetValue("S150", value); } }

        #endregion

        /// <summary>
        /// Vytvori prevodni tabulky a nastavi hlavicky pro datagrid
        /// </summary>
        /// <param name="Fields"></param>
        internal static Dictionary<string, string> LinkFieldsToProperties(List<SubLayerField> Fields, bool cUseDomains )
        {
            //Promenne pro pocitani zazanamu kazdeho typu
            int iCountDouble = 1;
            // LinkFieldsToProperties gives each distinct field name a slot key: N for Double,
            // Integer, OID, Single and SmallInteger, D for Date, and S for everything else,
            // including any field with DomainValues when cUseDomains is true. Each counter starts
            // at 1 and moves on only when its own type is used, so numbering follows the order of
            // Fields. For example, OBJECTID (OID), NAME (String), AREA (Double) and CREATED (Date)
            // give OBJECTID→N1, NAME→S1, AREA→N2 and CREATED→D1. An empty list gives an empty map.
            int iCountDate = 1;
            int iCountString = 1;

            // Each entry maps a field name to its slot key, which is the orientation the
            // constructor expects: it looks up the attribute name in Converter and stores the
            // value under the slot key it finds.
            var oRet = new Dictionary<string, string>();

            // Holds the names already mapped. The first field with a given Name wins, and a later
            // one with the same Name is skipped without using up a counter value; this also keeps
            // oRet.Add from throwing on the repeated key.
            var lFieldNames = new List<string>();

            // Every branch below assigns this variable before it is stored, so the initial empty
            // string never reaches the map.
            string sGridFeatureField = "";
            string sKey = "";
            //Pro kazdou striku
            foreach (SubLayerField itmField in Fields)
            {
                // Names are compared case-sensitively by List.Contains and by the dictionary, so
                // "Name" and "NAME" would get two separate slots.
                sKey = itmField.Name;
                if (!lFieldNames.Contains(sKey))
                {
                    // The domain check comes before the type switch, so a numeric field with coded
                    // values takes an S slot and does not advance iCountDouble. With cUseDomains
                    // false, the same field would get an N slot instead.
                    if (cUseDomains && itmField.DomainValues != null)
                    {
                        //Coded values se budou speci zobrazovat textem
                        sGridFeatureField = String.Format("S{0}", iCountString++);
                    }
                    else
                    {
                        //http://resources.arcgis.com/en/help/main/10.1/index.html#//002z00000068000000
                        switch (itmField.FieldType)
                        {
                            //esriFieldTypeBlob
                            case ESRI.ArcGIS.Client.Field.FieldType.Blob:  //Obsah souboru v binární podobě - předpokládám, že se zatím obsah nebude zobrazovat
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeDate
                            case ESRI.ArcGIS.Client.Field.FieldType.Date:
                                // Date is the only field type sent to D slots, so iCountDate
                                // counts Date fields alone.
                                sGridFeatureField = String.Format("D{0}", iCountDate++);
                                break;
                            //esriFieldTypeDouble
                            case ESRI.ArcGIS.Client.Field.FieldType.Double:
                                // All numeric types share the single iCountDouble counter, so an
                                // OID field followed by an Integer field gets N1 and N2, not two
                                // separate N1 slots.
                                sGridFeatureField = String.Format("N{0}", iCountDouble++);
                                break;
                            //esriFieldTypeGUID       Obsahuje {}
                            case ESRI.ArcGIS.Client.Field.FieldType.GUID:
                                // GUID values go to an S slot, so the S getter returns their
                                // ToString text, including any braces it contains.
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeGeometry
                            case ESRI.ArcGIS.Client.Field.FieldType.Geometry:
                                // Geometry fields also take an S slot and use up a string counter
                                // value, even though the constructor only fills the slot if the
                                // feature's attributes contain a key with this field's name.
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeGlobalID
                            case ESRI.ArcGIS.Client.Field.FieldType.GlobalID:
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeInteger
                            case ESRI.ArcGIS.Client.Field.FieldType.Integer:
                                // Integer values are read back through GetValueAsDouble, so an
                                // integer such as 42 is parsed from "42" and shown as the double
                                // 42.
                                sGridFeatureField = String.Format("N{0}", iCountDouble++);
                                break;
                            // The object id is placed with the numeric slots, so it too is read
                            // through the text-and-parse path of GetValueAsDouble.
                            case ESRI.ArcGIS.Client.Field.FieldType.OID:
                                sGridFeatureField = String.Format("N{0}", iCountDouble++);
                                break;
                            //esriFieldTypeRaster
                            case ESRI.ArcGIS.Client.Field.FieldType.Raster:
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeSingle
                            case ESRI.ArcGIS.Client.Field.FieldType.Single:
                                // Single values are turned into text by their own ToString and
                                // parsed again as double, so the number read back is what that
                                // text gives, not the raw float widened to double.
                                sGridFeatureField = String.Format("N{0}", iCountDouble++);
                                break;
                            //esriFieldTypeSmallInteger
                            case ESRI.ArcGIS.Client.Field.FieldType.SmallInteger:
                                sGridFeatureField = String.Format("N{0}", iCountDouble++);
                                break;
                            //esriFieldTypeString
                            case ESRI.ArcGIS.Client.Field.FieldType.String:
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            // Unknown field types are treated as text.
                            case ESRI.ArcGIS.Client.Field.FieldType.Unknown:
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            //esriFieldTypeXML
                            case ESRI.ArcGIS.Client.Field.FieldType.XML:
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                            // Any field type not listed above also falls to an S slot, so a new
                            // type reads as text rather than making the method fail.
                            default:  //Vsechny ostatni typy
                                sGridFeatureField = String.Format("S{0}", iCountString++);
                                break;
                        }
                    }

                    // The name is recorded only once a slot has been chosen, so the list and oRet
                    // always hold the same set of names.
                    lFieldNames.Add(sKey);
                    // Both key and value are unique here: the key because of the lFieldNames
                    // check, and the value because each counter moves on after use. This is what
                    // lets the constructor call Add without hitting a duplicate slot.
                    oRet.Add(sKey, sGridFeatureField);
                }

            }

            // The same list of fields in the same order always gives the same map, so features
            // built with this map line up on the same properties.
            return oRet;
        }
    }
}
