using UnityEngine;

namespace MIVIRO
{
    /// <summary>
    /// The Spirit Walker Spirit Effects Controller currently
    /// serves no behavior, but provides the adaptation layer
    /// for the Spirit Walker Spirit Effects
    /// </summary>
    public class SpiritWalkerSpiritEffectsController : SpiritEffectsController
    {
    } // end class SpiritWalkerSpiritEffectsController
} // end namespace MIVIRO
