// Stand-in for the commercial IrisSkin skin engine, which no registry serves:
// it takes the settings that Update gives it and draws nothing.
namespace Sunisoft.IrisSkin
{
    public class SkinEngine
    {
        public bool SkinAllForm { get; set; }
        public string SkinFile { get; set; }
        public int DisableTag { get; set; }
    }
}
