/*
 * Adds a shared project parameter described by an object array and binds it as an instance
 * parameter to a list of built-in categories. AddRevitParam parses the array and stores the
 * document, categories and parameter group in fields. It then gets or creates the group and
 * definition in the shared parameter file and calls CategoryAddParam, which reads those fields to
 * create or extend the binding. Both methods change the document's parameter bindings, so they
 * need an open Revit transaction.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 隐含创建参数过程
    /// </summary>
    public class CreatRevitParam
    {
        /// <summary>
        /// Category enum names taken from the fifth array entry; AddRevitParam fills this and
        /// CategoryAddParam reads it.
        /// </summary>
        private string[] categoris;

        private Document doc;

        private BuiltInParameterGroup parameterGroup;

        /// <summary>
        /// 添加参数参数
        /// </summary>
        /// <param name="revitDoc">传入的revitdoc</param>
        /// <param name="paramObjects">参数队列</param>
        public void AddRevitParam(Document revitDoc, object[] paramObjects)
        {
            this.doc = revitDoc;
            // Expected layout: group name, parameter name, ParameterType name,
            // BuiltInParameterGroup name, comma-separated BuiltInCategory names, and a
            // user-modifiable flag; Enum.Parse throws on an unknown enum name.
            string groupName = paramObjects[0].ToString();
            string paramName = paramObjects[1].ToString();
            ParameterType type = (ParameterType)Enum.Parse(typeof(ParameterType), paramObjects[2].ToString());
            this.parameterGroup = (BuiltInParameterGroup)Enum.Parse(typeof(BuiltInParameterGroup), paramObjects[3].ToString());
            this.categoris = paramObjects[4].ToString().Split(new char[]
            {
				','
            });
            // The comparison is ordinal and case-sensitive, so only the exact text "true" turns
            // this on.
            bool userModifiable = paramObjects[5].ToString().Equals("true");
            DefinitionFile definitionFile = this.doc.Application.OpenSharedParameterFile();
            DefinitionBindingMapIterator definitionBindingMapIterator = this.doc.ParameterBindings.ForwardIterator();
            // If any existing binding already uses this parameter name, the method returns without
            // touching the file or the bindings.
            while (definitionBindingMapIterator.MoveNext())
            {
                if (definitionBindingMapIterator.Key.Name.Equals(paramName))
                {
                    return;
                }
            }
            DefinitionGroup definitionGroup;
            try
            {
                // If creating the group throws, the catch looks up an existing group of that name;
                // the definition below uses the same pattern.
                definitionGroup = definitionFile.Groups.Create(groupName);
            }
            catch (Exception)
            {
                definitionGroup = definitionFile.Groups[groupName];
            }
            if (definitionGroup != null)
            {
                ExternalDefinitionCreationOptions externalDefinitionCreationOptions = new ExternalDefinitionCreationOptions(paramName, type);
                externalDefinitionCreationOptions.UserModifiable = userModifiable;
                Definition definition;
                try
                {
                    definition = definitionGroup.Definitions.Create(externalDefinitionCreationOptions);
                }
                catch (Exception)
                {
                    definition = definitionGroup.Definitions[externalDefinitionCreationOptions.Name];
                }
                this.CategoryAddParam(definition);
            }
        }

        /// <summary>
        /// 类别添加参数
        /// </summary>
        /// <param name="df"></param>
        public void CategoryAddParam(Definition df)
        {
            Autodesk.Revit.ApplicationServices.Application application = this.doc.Application;
            // Null when the definition has no binding yet or when its binding is not an instance
            // binding.
            InstanceBinding instanceBinding = this.doc.ParameterBindings[df] as InstanceBinding;
            string[] array = this.categoris;
            for (int i = 0; i < array.Length; i++)
            {
                string value = array[i];
                BuiltInCategory builtInCategory = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), value);
                Category category = this.doc.Settings.Categories[builtInCategory];
                if (instanceBinding != null)
                {
                    if (!instanceBinding.Categories.Contains(category))
                    {
                        instanceBinding.Categories.Insert(category);
                        this.doc.ParameterBindings.ReInsert(df, instanceBinding, this.parameterGroup);
                    }
                }
                else
                {
                    CategorySet categorySet = application.Create.NewCategorySet();
                    categorySet.Insert(category);
                    // Example: for "OST_Walls,OST_Doors", the first pass creates and inserts a
                    // binding holding walls; instanceBinding now keeps that binding, so the second
                    // pass adds doors and reinserts it.
                    instanceBinding = application.Create.NewInstanceBinding(categorySet);
                    this.doc.ParameterBindings.Insert(df, instanceBinding, this.parameterGroup);
                }
            }
        }
    }
}
