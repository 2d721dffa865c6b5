namespace DORVILIO.UTILS.Puppeteer.Content
{
    /// <summary>
    /// Values start at 1, so default(EchartUsageScenarios), which is 0, matches no member.
    /// </summary>
    public enum EchartUsageScenarios
    {
        /// <summary>
        /// 数据资料-》图文制作-》单个(个股)-》日K线
        /// </summary>
        SingleStockGraphicProductionLine = 1,
        /// <summary>
        /// 数据资料-》图文制作-》行业等
        /// </summary>
        CommonProductionLine = 2,
    }
}
