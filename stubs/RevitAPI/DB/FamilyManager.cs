// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyManager, the parameters and types of a family document.
// Values set go to the current type; element parameters associated with a family parameter follow it.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Nothing here checks for an open transaction, unlike Revit, whose edits throw outside one.
    /// </summary>
    public class FamilyManager
    {
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        private readonly List<FamilyType> types = new List<FamilyType>();

        internal FamilyManager(string defaultTypeName) { CurrentType = NewType(defaultTypeName); }

        public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);
        public FamilyType CurrentType { get; set; }
        /// <summary>
        /// Revit exposes the types as a public Types set; this stub keeps them internal.
        /// </summary>
        internal IList<FamilyType> TypeList => types;

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            if (get_Parameter(parameterName) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter of that name exists.");
            var definition = new InternalDefinition(parameterName, BuiltInParameter.INVALID) { ParameterType = parameterType, ParameterGroup = parameterGroup };
            var p = new FamilyParameter(definition, isInstance, 1 + parameters.Count);
            parameters.Add(p);
            return p;
        }

        public FamilyType NewType(string typeName)
        {
            if (types.Any(t => t.Name == typeName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A type of that name exists.");
            var type = new FamilyType(typeName);
            if (CurrentType != null) foreach (KeyValuePair<FamilyParameter, object> v in CurrentType.Values) type.Values[v.Key] = v.Value;
            types.Add(type);
            CurrentType = type;
            return type;
        }

        private void SetValue(FamilyParameter familyParameter, object value)
        {
            CurrentType.Values[familyParameter] = value;
            foreach (Parameter p in familyParameter.AssociatedParameters)
                switch (value)
                {
                    case double d: p.Set(d); break;
                    case int i: p.Set(i); break;
                    case string s: p.Set(s); break;
                    case ElementId id: p.Set(id); break;
                }
        }

        /// <summary>
        /// Revit also offers an int overload of Set; this stub does not.
        /// </summary>
        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, value);
        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, value);
        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, value);

        public bool CanElementParameterBeAssociated(Parameter elementParameter) => elementParameter != null && !elementParameter.IsReadOnly;

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            foreach (FamilyParameter p in parameters) Remove(p.AssociatedParameters, elementParameter);
            familyParameter?.AssociatedParameters.Insert(elementParameter);
        }

        private static void Remove(ParameterSet set, Parameter parameter)
        {
            var keep = set.Cast<Parameter>().Where(p => p != parameter).ToList();
            set.Clear();
            foreach (Parameter p in keep) set.Insert(p);
        }

        public FamilyParameter GetAssociatedFamilyParameter(Parameter elementParameter) =>
            parameters.FirstOrDefault(p => p.AssociatedParameters.Cast<Parameter>().Contains(elementParameter));
    }
}
