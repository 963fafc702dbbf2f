using System;
using System.Reflection;
using System.Windows.Forms;

namespace Pelberia
{
    /// <summary>
    /// The About window: product name and version as the assembly gives them, and OK to close.
    /// </summary>
    partial class AboutBox1 : Form
    {
        public AboutBox1()
        {
            InitializeComponent();
            Assembly asm = Assembly.GetExecutingAssembly();
            string sProduct = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyProductAttribute))).Product;
            this.Text = "About " + sProduct;
            this.labelProductName.Text = sProduct;
            this.labelVersion.Text = "Version " + asm.GetName().Version.ToString();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
