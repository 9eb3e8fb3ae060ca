/*
 * Maps pile cap type names to the parameter classes used when pile caps are created, through an
 * Autofac container. The constructor registers each of the six classes under its PileCapType name
 * and builds the container once. GetInstance returns one shared factory, created on first use.
 * GetClassByName resolves a class by name and returns null for a name that was never registered or
 * when resolution fails.
 */
using Autofac;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx
{
    public class PileCapParamFactory
    {
        private static PileCapParamFactory instance;
        private ContainerBuilder builder;
        private IContainer container;
        private List<string> nameList;
        public PileCapParamFactory()
        {
            nameList = new List<string>();
            builder = new ContainerBuilder();
            RegisterClass();
        }


        /// <summary>
        /// The instance is created on the first call and reused after that.
        /// </summary>
        public static PileCapParamFactory GetInstance()
        {
            if (instance == null)
            {
                instance = new PileCapParamFactory();
            }
            return instance;

        }

        public PileCapParamBaseClass GetClassByName(string aname)
        {
            // The name is checked against the registered list first, so an unknown name returns
            // null without querying the container.
            int indexOfName = nameList.IndexOf(aname);
            if (indexOfName == -1)
                return null;
            try
            {
                // Autofac creates a new object on each resolve by default, so every caller gets
                // its own parameter instance.
                return container.ResolveNamed<PileCapParamBaseClass>(aname);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void RegisterClass()
        {
            builder.RegisterType<PileCapParam_Cap2>().Named<PileCapParamBaseClass>(PileCapType.承台2.ToString());
            nameList.Add(PileCapType.承台2.ToString());

            builder.RegisterType<PileCapParam_Cap3>().Named<PileCapParamBaseClass>(PileCapType.承台3.ToString());
            nameList.Add(PileCapType.承台3.ToString());

            builder.RegisterType<PileCapParam_Cap4>().Named<PileCapParamBaseClass>(PileCapType.承台4.ToString());
            nameList.Add(PileCapType.承台4.ToString());

            builder.RegisterType<PileCapParam_CapSlope2>().Named<PileCapParamBaseClass>(PileCapType.承台2_变坡高.ToString());
            nameList.Add(PileCapType.承台2_变坡高.ToString());

            builder.RegisterType<PileCapParam_CapSlope3>().Named<PileCapParamBaseClass>(PileCapType.承台3_变坡高.ToString());
            nameList.Add(PileCapType.承台3_变坡高.ToString());

            builder.RegisterType<PileCapBottomSlopeParam>().Named<PileCapParamBaseClass>(PileCapType.承台_底部变坡.ToString());
            nameList.Add(PileCapType.承台_底部变坡.ToString());
            nameList = nameList.OrderBy(x => x).ToList();
            // The container is built only after all registrations, because types added to the
            // builder afterwards would not reach it.
            container = builder.Build();
        }

    }
}
