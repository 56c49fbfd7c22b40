// Stand-in for Dos.ORM (not served): the entity base the generated table classes derive from.
using System.Collections.Generic;

namespace Dos.ORM
{
    public abstract class Entity
    {
        private readonly List<string> _modifyFields = new List<string>();

        /// <summary>Notes a column set since the entity was made.</summary>
        protected void OnPropertyValueChange(string fieldName)
        {
            if (!_modifyFields.Contains(fieldName)) _modifyFields.Add(fieldName);
        }

        public virtual Field GetIdentityField() { return null; }
        public virtual Field[] GetPrimaryKeyFields() { return new Field[0]; }
        public virtual Field[] GetFields() { return new Field[0]; }
        public virtual object[] GetValues() { return new object[0]; }
        public virtual bool V1_10_5_6_Plus() { return false; }
    }
}
