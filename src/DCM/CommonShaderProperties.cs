/*
 * A serializable list of common shader texture property names, with Other covering anything else.
 */
using System;

namespace DCM
{
    [Serializable]
    public enum CommonShaderProperties
    {
        _MainTex,
        _BumpMap,
        _Cube,
        _DecalTex,
        _Detail,
        _ParallaxMap,
        Other
    }
}
