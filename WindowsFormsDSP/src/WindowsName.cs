namespace WindowsFormsDSP
{
    /// <summary>
    /// No member has an explicit value, so each takes its position: BartlettHanning is 0, Kaiser 13
    /// and Welch 19. Inserting or reordering a member renumbers every member after it.
    /// </summary>
    public enum WindowsName : int   //https://www.sohu.com/a/410413210_735142
    {
        //巴特利特-汉宁窗 (Bartlett-Hanning)：加权巴特利特窗和汉宁窗的组合，保留各自的优点，以大的主瓣宽度为代价来减小旁瓣。
        //https://www.sohu.com/a/410420099_735142
        BartlettHanning,

        //布莱克曼窗 (Blackman)：该窗的透镜衍射函数有很好的近似，也称为巴洛窗。当直边被等间隔的点代替时，它具有更好地形近似。
        //特别是几何照度的边界区域有最小的偏差。因此, 布莱克曼窗常用作基于离散点表面的圆锥衍射和其他区域建模。
        Blackman,

        //布莱克曼-哈里斯窗 (Blackman-Harris)：布莱克曼窗的一阶和二阶导数通过特定的加权平均而得到的窗。
        BlackmanHarris,

        //布莱克曼-哈里斯窗（4阶）
        BlackmanHarris4阶,

        //布莱克曼-哈里斯窗（7阶）
        BlackmanHarris7阶,

        BlackmanNuttall,

        Bohman,

        DolphChebyshev,

        ExactBlackman,
        
        //汉宁窗 (Hanning)：又称升余弦窗, 类似于一个周期的cos函数的一半，在时域和频域中的相位是一样的，抑制旁瓣的效果要优于矩形窗。
        Hanning,

        //海明窗 (Hamming)：通过对汉宁函数的形状小作修改，得到了能量分布更集中的一个窗。
        Hamming,

        //平顶窗 (Flat Top)：用5个余弦函数之和表示的一个窗。
        FlatTop,

        //高斯窗(Gauss)：该窗函数满通过对矩阵左乘线性变换而得到，选择性变换矩阵得到的矩阵，就可以得到相应效果的矩阵，比如FFT可知。
        Gauss,

        //凯塞尔窗 (Kaiser)：其主要优点是可以用改变β参数的方法，调节窗口的形状和主瓣与旁瓣的衰减比值。当β 增加时，主瓣宽度增加，同时旁瓣幅度减小。
        Kaiser,

        //低旁瓣窗
        LowSidelobe,

        //派森窗
        Parzen,

        //矩形窗(Rectangle)：本质上是一种不加处理的截取运算，以至引起时域的一种加窗运算，因此在频域，引起了一种频域的卷积运算。而矩形窗的频谱主瓣窄，旁瓣相对较高。
        //所以取该基础矩阵就会出现上面说的毛刺效应。所以通过对矩形窗再进行另外的变换从而得到学习过的各种效果窗。
        Rectangle,

        //图基窗
        Tukey,

        //三角窗
        Triangular,

        //韦尔奇窗
        Welch,
    }
}
