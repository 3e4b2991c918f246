/*
 * Versions the parser picks from a set of code numbers; an unknown set gives -1 cast to this type.
 */
namespace Zentevik.Obtedex.TherapyDataContainers.PerformanceCheck
{
    public enum PerformanceCheckVersion
    {
        ProDuo,
        ProDuoPap,
        ProDuoNoPapYesNiv,
        ProDuoPapYesAutoNiv
    }
}
