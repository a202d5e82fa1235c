/*
 * Two enums list the same four image-item kinds with matching values and Description labels, the
 * second using the labels as member names.
 */
namespace Utils {
    public enum ImageItemType {
        [System.ComponentModel.Description("背景")]
        ImgBG = 0,

        [System.ComponentModel.Description("文字")]
        Font = 1,

        [System.ComponentModel.Description("二维码")]
        QrCode = 2,

        [System.ComponentModel.Description("图片")]
        Image=3,

    }
    public enum ImageItemTypeProperty {


        /// <summary>
        /// Implicitly 0 as the first member.
        /// </summary>
        [System.ComponentModel.Description("背景")]
        背景,

        [System.ComponentModel.Description("文字")]
        文字 = 1,

        [System.ComponentModel.Description("二维码")]
        二维码 = 2,

        [System.ComponentModel.Description("图片")]
        图片 = 3,

    }
}
