using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Teldalor.My
{
    internal sealed class MySettings
    {
    }
}
