using System.ComponentModel;

namespace Plugin_Set.Model
{
    /// <summary>
    /// 控件库软件的下载地址
    /// </summary>
    [Description("控件库软件的下载地址")]
    public class DriverSoftUrl
    {
        /// <summary>
        /// DirectX
        /// </summary>
        [Description("DirectX")]
        public string dx
        {
            // Each property holds one package's download address as a string. Property names do
            // not always match their Description labels, so code must use the names as they stand.
            get;
            set;
        }

        /// <summary>
        /// XNA Framework Redistributable 4.0
        /// </summary>
        [Description("XNA Framework Redistributable 4.0")]
        public string xna40
        {
            get;
            set;
        }

        /// <summary>
        /// NVIDIA PhysX
        /// </summary>
        [Description("NVIDIA PhysX")]
        public string phy
        {
            get;
            set;
        }

        /// <summary>
        /// OpenAL
        /// </summary>
        [Description("OpenAL")]
        public string OpenGL
        {
            // The name says OpenGL while the label says OpenAL; code binds to the name.
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2005 SP1
        /// </summary>
        [Description("Visual C++ 2005 SP1")]
        public string vc2005sp1
        {
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2008 SP1
        /// </summary>
        [Description("Visual C++ 2008 SP1")]
        public string vc2008sp1
        {
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2010
        /// </summary>
        [Description("Visual C++ 2010")]
        public string vc2010sp1
        {
            // Labelled Visual C++ 2010 although the name carries sp1.
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2012 Update 4
        /// </summary>
        [Description("Visual C++ 2012 Update 4")]
        public string vc2012update4
        {
            get;
            set;
        }

        /// <summary>
        /// Visual F# 2.0 Runtime
        /// </summary>
        [Description("Visual F# 2.0 Runtime")]
        public string vs2010fruntime
        {
            // Holds the Visual F# 2.0 runtime despite the vs prefix.
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2013
        /// </summary>
        [Description("Visual C++ 2013")]
        public string vc2013
        {
            get;
            set;
        }

        /// <summary>
        /// Visual C++ 2015
        /// </summary>
        [Description("Visual C++ 2015")]
        public string vc2015
        {
            get;
            set;
        }
    }
}
