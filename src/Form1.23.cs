using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Advantage.Data.Provider;
using Ionic.Zip;
using Microsoft.CSharp.RuntimeBinder;

namespace tManager
{
    public partial class Form1 : Form
    {
    }
}
