namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// 測定單位
    /// </summary>
    public enum MeasureUnits : int
    {
        /// <summary>
        /// 未選擇
        /// </summary>
        None = 0,

        /// <summary>
        /// 哩
        /// </summary>
        Mile = 1,

        /// <summary>
        /// 英尺
        /// </summary>
        Feet = 2,

        /// <summary>
        /// 公尺
        /// </summary>
        Meter = 3,

        /// <summary>
        /// 公里
        /// </summary>
        Kilometer = 4,

        /// <summary>
        /// 平方哩
        /// </summary>
        SqMile = 5,

        /// <summary>
        /// 英畝
        /// </summary>
        Acre = 6,

        /// <summary>
        /// 平方英尺
        /// </summary>
        SqFeet = 7,

        /// <summary>
        /// 平方公尺
        /// </summary>
        SqMeter = 8,

        /// <summary>
        /// 公頃
        /// </summary>
        Hectar = 9,

        /// <summary>
        /// 平方公里
        /// </summary>
        SqKilometer = 10
    }
}
