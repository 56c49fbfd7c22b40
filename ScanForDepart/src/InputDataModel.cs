/*
 * Holds the values of one scan-for-departure input as plain settable properties: a scan code, a
 * line number and name, an organisation name, a next organisation code, a car sign number, two
 * flags and a list of next-organisation options. Each property reads and writes its own private
 * backing field with no checks or conversions. Callers can therefore fill the fields in any order
 * and get back exactly what they stored.
 */
#pragma warning disable CS0012
#pragma warning disable CS0105
#pragma warning disable CS1591
using System.Collections.Generic;
using ScanForDepart;

namespace ScanForDepart
{
    /// <summary>
    /// Only the implicit parameterless constructor exists, so a new instance starts with every
    /// member at its type's default.
    /// </summary>
    public class InputDataModel
    {
        /// <summary>
        /// String fields stay null until they are set, and nothing here replaces null with an empty
        /// value.
        /// </summary>
        private string input_ScanCode_field;

        public string input_ScanCode
        {
            get
            {
                return this.input_ScanCode_field;
            }
            set
            {
                this.input_ScanCode_field = value;
            }
        }
        private string input_LineNo_field;

        public string input_LineNo
        {
            get
            {
                return this.input_LineNo_field;
            }
            set
            {
                this.input_LineNo_field = value;
            }
        }
        private string input_LineName_field;

        public string input_LineName
        {
            get
            {
                return this.input_LineName_field;
            }
            set
            {
                this.input_LineName_field = value;
            }
        }
        private string input_OrgName_field;

        public string input_OrgName
        {
            get
            {
                return this.input_OrgName_field;
            }
            set
            {
                this.input_OrgName_field = value;
            }
        }
        private string input_NextOrgCode_field;

        public string input_NextOrgCode
        {
            get
            {
                return this.input_NextOrgCode_field;
            }
            set
            {
                this.input_NextOrgCode_field = value;
            }
        }
        private string input_CarSignNum_field;

        public string input_CarSignNum
        {
            get
            {
                return this.input_CarSignNum_field;
            }
            set
            {
                this.input_CarSignNum_field = value;
            }
        }
        /// <summary>
        /// Both flags read false on a new instance until a caller sets them.
        /// </summary>
        private bool checked_NextOrgCode_field;

        public bool checked_NextOrgCode
        {
            get
            {
                return this.checked_NextOrgCode_field;
            }
            set
            {
                this.checked_NextOrgCode_field = value;
            }
        }
        private bool checked_OverTimeCar_field;

        public bool checked_OverTimeCar
        {
            get
            {
                return this.checked_OverTimeCar_field;
            }
            set
            {
                this.checked_OverTimeCar_field = value;
            }
        }
        /// <summary>
        /// This stays null until a list is assigned, and the getter returns that same list
        /// instance, so adding or removing options through it changes what this model holds.
        /// </summary>
        private List<OrgModel> options_NextOrg_field;

        public List<OrgModel> options_NextOrg
        {
            get
            {
                return this.options_NextOrg_field;
            }
            set
            {
                this.options_NextOrg_field = value;
            }
        }
    }
}
#pragma warning restore CS1591
