/*
 * Carries a title, name and status as plain get/set text properties over private fields, with no
 * checks or change notification.
 */
using BizEntity;
using System;
using System.Windows.Forms;

namespace ScanForGetOn
{
    public class StateModel
    {
        private String _title;
        public String title
        {
            get { return _title; }
            // Setters store any value, null or empty included, unchanged.
            set { _title = value; }
        }

        private String _name;
        public String name
        {
            get { return _name; }
            set { _name = value; }
        }

        private String _status;
        public String status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
