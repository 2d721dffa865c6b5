using System.Collections.Generic;

namespace DORVILIO.UTILS.Puppeteer.Content
{
    /// <summary>
    /// Top-level chart option. Property names are written in lower case to match the option keys as
    /// they are spelled.
    /// </summary>
    public class AEchartOption
    {
        public List<WdEchartGraphic> graphic { get; set; }
        public WdEchartTextStyle textStyle { get; set; }
        public string backgroundColor { get; set; }
        public WdEchartTitle title { get; set; }
        public List<string> color { get; set; }
        /// <summary>
        /// Declared as object so any shape can be passed through.
        /// </summary>
        public object tooltip { get; set; }
        public WdEchartGrid grid { get; set; }
        public object toolbox { get; set; }
        public WdEchartLegend legend { get; set; }
        /// <summary>
        /// The axes are lists, so more than one x or y axis can be given. Series pick a y axis by
        /// its index.
        /// </summary>
        public List<WdEchartXAxis> xAxis { get; set; }
        public List<WdEchartYAxis> yAxis { get; set; }
        public List<WdEchartSeries> series { get; set; }
    }

    /// <summary>
    /// A graphic element placed on the chart. left, top and z only take whole numbers here, and z
    /// sets its stacking order against other elements.
    /// </summary>
    public class WdEchartGraphic
    {
        public string type { get; set; }

        public string id { get; set; }

        public int left { get; set; }

        public int top { get; set; }

        public int z { get; set; }

        public string bounding { get; set; }

        public WdEchartGraphicStyle style { get; set; }
    }

    public class WdEchartGraphicStyle
    {
        public string image { get; set; }

        public int width { get; set; }

        public int height { get; set; }

        /// <summary>
        /// Because opacity is an int, it can only hold whole values such as 0 or 1.
        /// </summary>
        public int opacity { get; set; }
    }

    /// <summary>
    /// Shared by the chart, the title and the legend. The fields are uint, so they can't be
    /// negative, and unset ones are 0.
    /// </summary>
    public class WdEchartTextStyle
    {
        public uint fontSize { get; set; }
        public string color { get; set; }
        public uint lineHeight { get; set; }
    }

    public class WdEchartTitle
    {
        public bool show { get; set; }
        public string text { get; set; }
        public WdEchartTextStyle textStyle { get; set; }
        /// <summary>
        /// Declared as object so either a pixel number or a string such as a percentage can be set.
        /// </summary>
        public object top { get; set; }
        public object left { get; set; }
    }

    /// <summary>
    /// The margins are uint, so they can't be negative. Unset margins are 0.
    /// </summary>
    public class WdEchartGrid
    {
        public uint top { get; set; }
        public uint bottom { get; set; }
        public uint left { get; set; }
        public uint right { get; set; }
        public bool containLabel { get; set; }
    }

    /// <summary>
    /// 设置图列
    /// </summary>
    public class WdEchartLegend
    {
        /// <summary>
        /// 图列项数组
        /// </summary>
        public List<string> data { get; set; }

        /// <summary>
        /// icon：没有格式限制，可以是'circle', 'rect', 'roundRect', 'triangle', 'diamond', 'pin', 'arrow'等等一些svg形状，还可以通过path://将icon设置为任意的矢量路径
        /// </summary>
        public string icon { get; set; }

        /// <summary>
        /// 图列组件离容器上侧的距离,top值可以是具体的像素值，也可以是相对于容器高宽的百分比
        /// </summary>
        public object top { get; set; }

        /// <summary>
        /// 图列组件离容器左侧的距离,left 值可以是具体的像素值,也可以是相对于容器宽度的百分比;如果 left 的值为'left', 'center', 'right'，组件会根据相应的位置自动对齐
        /// </summary>
        public object left { get; set; }

        /// <summary>
        /// 图列组件离容器右侧的距离,right 值可以是具体的像素值,也可以是相对于容器宽度的百分比
        /// </summary>
        public object right { get; set; }

        /// <summary>
        /// 图列组件离容器下侧的距离,bottom 值可以是具体的像素值,也可以是相对于容器高度的百分比
        /// </summary>
        public object bottom { get; set; }

        /// <summary>
        /// 图列标记的图形宽度。
        /// </summary>
        public object itemWidth { get; set; }

        /// <summary>
        /// 图列标记的图形高度
        /// </summary>
        public object itemHeight { get; set; }

        /// <summary>
        /// 内边距，单位px，默认各方向内边距为 5，接受数组分别设定上右下左边距
        /// </summary>
        public object padding { get; set; }

        /// <summary>
        /// 图例组件的宽度。默认自适应
        /// </summary>
        public object width { get; set; }

        /// <summary>
        /// 图例组件的高度。默认自适应。
        /// </summary>
        public object height { get; set; }

        /// <summary>
        /// 图例组件列表的布局朝向
        /// </summary>
        public object orient { get; set; }

        /// <summary>
        /// 图标和文字的水平对齐。默认自动，根据组件的位置和 orient 决定
        /// </summary>
        public string align { get; set; }

        /// <summary>
        /// 图例的公用文本样式
        /// </summary>
        public WdEchartTextStyle textStyle { get; set; }
    }

    /// <summary>
    /// The data list holds the category labels in display order.
    /// </summary>
    public class WdEchartXAxis
    {
        /// <summary>
        /// 坐标轴类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 类目数据
        /// </summary>
        public List<string> data { get; set; }
        /// <summary>
        /// 坐标轴刻度标签的相关设置
        /// </summary>
        public WdEchartAxisLabel axisLabel { get; set; }
        /// <summary>
        /// 坐标轴轴线
        /// </summary>
        public WdEchartAxisLine axisLine { get; set; }
    }

    public class WdEchartAxisLine
    {
        public WdEchartLineStyle lineStyle { get; set; }
        /// <summary>
        /// 是否显示坐标轴轴线
        /// </summary>
        public bool show { get; set; }
    }

    public class WdEchartLineStyle
    {
        /// <summary>
        /// 坐标轴线线的颜色
        /// </summary>
        public object color { get; set; }
        /// <summary>
        /// 坐标轴线线宽
        /// </summary>
        public int width { get; set; }
    }

    /// <summary>
    /// splitLine reuses the WdEchartAxisLine type, so it has the same show and lineStyle settings.
    /// </summary>
    public class WdEchartYAxis
    {
        /// <summary>
        /// 坐标轴类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 坐标轴位置
        /// </summary>
        public string position { get; set; }
        /// <summary>
        /// 坐标轴的分割段数
        /// </summary>
        public int splitNumber { get; set; }
        /// <summary>
        /// 坐标轴轴线相关设置
        /// </summary>
        public WdEchartAxisLine axisLine { get; set; }
        /// <summary>
        /// 坐标轴在 grid 区域中的分割线
        /// </summary>
        public WdEchartAxisLine splitLine { get; set; }
        /// <summary>
        /// 坐标轴刻度标签的相关设置
        /// </summary>
        public WdEchartAxisLabel axisLabel { get; set; }
    }

    /// <summary>
    /// interval is an int, so it is always a number. When unset it is 0, which shows every label.
    /// </summary>
    public class WdEchartAxisLabel
    {
        /// <summary>
        /// 刻度标签的内容格式器，支持字符串模板和回调函数两种形式，
        /// 字符串模板与回调函数返回的字符串均支持用 \n 换行。
        /// 例：formatter: '{value} kg'
        /// 或：formatter: function (value, index) {return value + ' kg'}
        /// </summary>
        public string formatter { get; set; }
        /// <summary>
        /// 坐标轴刻度标签的显示间隔，在类目轴中有效。默认会采用标签不重叠的策略间隔显示标签。
        /// 可以设置成 0 强制显示所有标签。如果设置为 1，那么表示『隔一个标签显示一个标签』，
        /// 如果值为 2，那么隔两个标签显示一个标签，以此类推。可以用数值表示间隔的标签数，
        /// 也可以通过回调函数控制，回调函数的格式如下：function (index, value) { // 返回是否显示 }
        /// </summary>
        public int interval { get; set; }
        /// <summary>
        /// 坐标轴刻度标签与轴线之间的距离。
        /// </summary>
        public int margin { get; set; }
        /// <summary>
        /// 刻度标签旋转的角度。
        /// </summary>
        public int rotate { get; set; }
    }

    /// <summary>
    /// 系列列表。每个系列通过 type 决定自己的图表类型
    /// </summary>
    public class WdEchartSeries
    {
        /// <summary>
        /// 系列名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 图表类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 系列数据
        /// </summary>
        public List<double> data { get; set; }

        /// <summary>
        /// 柱子最大宽度
        /// </summary>
        public int barMaxWidth { get; set; }

        /// <summary>
        /// 折线图定义了则生效
        /// </summary>
        public int yAxisIndex { get; set; }

        /// <summary>
        /// Y轴名字，若有了竖直方向会生效
        /// </summary>
        public string yAxisName { get; set; }
    }
}
