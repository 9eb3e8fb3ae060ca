/*
 * Maps string names to decorated-model builder types through an Autofac container held by a single
 * lazily created factory instance. The private constructor registers every builder type under its
 * name and builds the container once, and GetBuilderByName then resolves a builder by that name,
 * handing back null when the name is unknown or resolution fails.
 */
using Autofac;
using Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder;
using System;

namespace Sollanix.BIM.Decoration.Modeling.Factory
{
    public class DecorateModelBuilderFactory
    {
        /// <summary>
        /// Created on the first GetInstance call; later calls reuse it, so registration and the
        /// container build run only once.
        /// </summary>
        private static DecorateModelBuilderFactory instance;

        //autofac创建builder对象
        private ContainerBuilder builder;
        /// <summary>
        /// Assigned only at the end of RegisterBuilder; GetBuilderByName depends on the constructor
        /// having run that method.
        /// </summary>
        private IContainer container;

        private DecorateModelBuilderFactory()
        {
            builder = new ContainerBuilder();
            RegisterBuilder();
        }

        public static DecorateModelBuilderFactory GetInstance()
        {
            if (instance == null)
            {
                instance = new DecorateModelBuilderFactory();
            }
            return instance;
        }

        /// <summary>
        /// 根据builder名称获取对应的builder
        /// </summary>
        public DecoratedModelBuilderBaseClass GetBuilderByName(string builderName)
        {
            try
            {
                // The check lets an unknown name, such as "抹灰柱", return null directly instead of
                // going through a failed resolve.
                if (container.IsRegisteredWithName<DecoratedModelBuilderBaseClass>(builderName))
                {
                    // No lifetime is set on the registrations, so Autofac's default applies and
                    // each call builds a new builder object.
                    return container.ResolveNamed<DecoratedModelBuilderBaseClass>(builderName);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any exception from the check or the resolve ends up as null as well, so callers
                // cannot tell failure apart from an unknown name and must check for null.
                return null;
            }
        }


        /// <summary>
        /// 生成builder对象的工厂类，注意要将builder注册为具体派生类，而不是基类
        /// </summary>
        private void RegisterBuilder()
        {
            //Decorate Wall （装饰墙的墙面装饰层）
            builder.RegisterType<DecoratedWallBuildingWallSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("装饰墙建筑墙表层");
            builder.RegisterType<DecoratedWallColStructWallSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("装饰墙柱结构墙表层");

            //Decorate Ceiling（吊顶顶棚) Decorate Floor (地板/楼板) 
            builder.RegisterType<DecoratedFloorModelBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("楼板楼板");
            builder.RegisterType<DecoratedCeilingModelBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("吊顶吊顶");

            //Decorate SkirtingLine（生成踢脚）
            builder.RegisterType<DecoratedSkirtingWallModelBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("踢脚以墙绘制");
            builder.RegisterType<DecoratedSkirtingFamilyInstanceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("踢脚载入族");

            //Decorate Window （针对窗、门、板、梁口的抹灰层增加此类）
            builder.RegisterType<DecoratedWindowSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("抹灰窗");
            builder.RegisterType<DecoratedDoorSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("抹灰门");
            builder.RegisterType<DecoratedBeamSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("抹灰梁");
            builder.RegisterType<DecoratedFloorSurfaceBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("抹灰板");

            // Decorate by room（通过选中房间生成装修层）
            builder.RegisterType<DecoratedByRoomsBuilder>()
                .Named<DecoratedModelBuilderBaseClass>("按房间生成装修层");

            // Build has to come after every registration; a type registered after this line would
            // not be in the container.
            container = builder.Build();
        }
    }
}
