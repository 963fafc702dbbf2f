using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace Pelberia
{
    class clSphere
    {

        //------------  графика обработка
        private byte[, ] brgPixelsB; //  данные о картинке.
        private byte[, ] brgPixelsG; //  данные о картинке.
        private byte[, ] brgPixelsR; //  данные о картинке.
        private byte[, ] brgPixelsL; //  данные о картинке.
 
        int[, ] virgPoints; //  массив обратного преобразования
        int[] viLength; // длина дуги окружности для каждой строки после преобразования.
        int viI, viJ; // количество смещение по х и у в пикселях соответственно 
        int pointMittingX; //для обратного репфлекса.
        int viLengthP;   // Длина полоски

        double koefX; // соотношение исходный/новый массив
        double koefY;

        int viFromX; // координаты точки откуда будет скопирован пиксел
        int viFromY;
        int viTo1;    // координаты точки куда будет скопирован пиксел


        // высота и ширина картинки.
        int radius; // радиус начальной картинки
        int viWidth; // ширина картинки.
        int viHeight; // высота картинки.

        //--------------  графика на сцене
        Form1 myForm;
        public bool fBlock = false;

        Bitmap bitmapWorkFore
        {
            get;
            set;
        }

        Bitmap bitmapWork
        {
            get;
            set;
        }

        public Graphics graphWork;
        public Graphics graph;

        byte[] bmpBytesSource;
        byte[] bmpBytesFore;
        static Bitmap bmpStart;

        // входим из Формы.
        public clSphere(Form1 form1)
        {
            myForm = form1;
        }

        // функция подготовки картинки к концентрации
        internal void vNewSize()
        {
            try
            {
                if (myForm.pictureBox1.Height < 100 || myForm.pictureBox1.Width < 100)
                    return;
                if (fBlock)
                    return;
                // fBlock keeps vNewSize and LineTick from running over each other while the arrays
                // and bitmaps are being rebuilt or drawn.
                fBlock = true;
                // An image index outside srgFilesSummer ends the call before anything is loaded.
                if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
                { fBlock = false; return; }

                //-----   загружаем картинку аерой
                string srcPaths = myForm.srgFilesSummer[myForm.viImageSummer];
                Bitmap myBitmap = new Bitmap(srcPaths);
                myForm.pictureBox1.Dock = DockStyle.Fill;

                //------ приводим картинку размерам окна ее вывода.
                viWidth = myBitmap.Width;
                viHeight = myBitmap.Height;
                if (viWidth < 20 || viHeight < 20)
                {
                    myBitmap.Dispose();
                    fBlock = false;
                    return;
                }

                float flK = 0;
                // The height is fitted to the box with a 100-pixel margin. The check that the box
                // minus 100 is positive keeps the scale factor from turning zero or negative.
                if ((viHeight) > myForm.pictureBox1.Height - 100 && myForm.pictureBox1.Height - 100 > 0)
                {
                    flK = (float)(myForm.pictureBox1.Height - 100) / (viHeight);
                    viHeight = (int)(viHeight * flK);
                    viWidth = (int)(viWidth * flK);
                }
                // The width is fitted after the height, so a wide picture is scaled down a second
                // time and keeps its proportions.
                if ((viWidth) > myForm.pictureBox1.Width)
                {
                    flK = (float)myForm.pictureBox1.Width / (viWidth);
                    viHeight = (int)(viHeight * flK);
                    viWidth = (int)(viWidth * flK);
                }
                myForm.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;

                // Both sides are cut down to even numbers so that halves such as viHeight / 2 come
                // out whole. For example, 301x201 becomes 300x200.
                while (viWidth % 2 != 0)
                { viWidth--; }
                while (viHeight % 2 != 0)
                { viHeight--; }


                // формриуем картинку подготовленную к выводу.
                bmpStart = new Bitmap(viWidth, viHeight);
                graphWork = Graphics.FromImage(bmpStart);
                graphWork.DrawImage(myBitmap, new Rectangle(0, 0, viWidth, viHeight), 0, 0, myBitmap.Width, myBitmap.Height, GraphicsUnit.Pixel);
                graphWork.Dispose();
                myBitmap.Dispose();


//--------------  теперь загрузим данные картинки в массивы
                
                bmpBytesSource = new byte[viWidth * viHeight * 4];// та где все делается.

                //----------- Получим данные о картинке
                BitmapData bitmapData =
                   bmpStart.LockBits(new Rectangle(0, 0, viWidth, viHeight),
                                       ImageLockMode.ReadWrite,
                                  PixelFormat.Format32bppRgb);

                try
                {
                    // получим данные о картинкев массив
                    System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0,
                                    bmpBytesSource, 0, viWidth * viHeight * 4);
                }
                catch (Exception)
                { }
                finally
                {
                    // сбросим в картинку  данные из памяти
                    bmpStart.UnlockBits(bitmapData);
                }

                //----------- перегоняем из массива байтов в массивы точек
                //----------- так удобней = быстрее
                brgPixelsB = new byte[viWidth, viHeight];
                brgPixelsG = new byte[viWidth, viHeight];
                brgPixelsR = new byte[viWidth, viHeight];
                brgPixelsL = new byte[viWidth, viHeight];


                for (int i = 0; i < viWidth; i++)
                {
                    for (int j = 0; j < viHeight; j++)
                    {
                        // Each pixel takes 4 bytes in B, G, R, then fourth-byte order, and a row
                        // takes viWidth * 4 bytes. So pixel (i, j) starts at i * 4 + j * viWidth *
                        // 4, and the channels are split into separate arrays indexed [x, y].
                        brgPixelsB[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4];
                        brgPixelsG[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 1];
                        brgPixelsR[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 2];
                        brgPixelsL[i, j] = bmpBytesSource[i * 4 + j * viWidth * 4 + 3];
                    }
                }
// -----------Готовим ресурсы для визуализации.........

                // определяем стороны картинки.
                double vdChords = (double)bmpStart.Height / Math.PI;
                // Every later size depends on radius: the work square, virgPoints, viLength and
                // the output buffer.
                radius = (int)vdChords; //   виртуальный радиус.
                bitmapWork = new Bitmap(2 * radius, 2 * radius); // квадрат для прорисовки
                graphWork = Graphics.FromImage(bitmapWork);


//---------------  построим массив обратного преобразования -----------
// здесь строка = вся окружность, столбцы - от к-ра окр. к диаметру
// позже мы его будем искать: в какой колонке самая дальняя закрашеная точка 
// при прорисовки окружности.
                virgPoints = new int[radius, radius];
                // длина дуги окружности для каждой строки после преобразования

                //--------- видоизменяем длину дуг окружностей
                viLength = new int[radius];
                Color colorPoint;

                // массив, результат обратного преобразования - длина дуг окружностей. 4*(pi*a*b+(a-b)^2)/(a+b) = для эллипса.
                int[] firgLengthEllips = new int[radius];

                double vdKoefH = 0.0;
                for (int i = 0; i < radius; i++)
                {
                    // проверим дуги эллипсов.
                    firgLengthEllips[i] = (int)(4 * (Math.PI * i * radius + (radius - i) * (radius - i)) / (radius + i));

                    vdKoefH = 3.0 * (radius - i) * (radius - i) / ((radius + i) * (radius + i));
                    // This is a second perimeter estimate for the same ellipse, and the larger of
                    // the two is kept.
                    viLength[i] = (int)(Math.PI * (i + radius) * (1.0 + vdKoefH / (10.0 + Math.Sqrt(4.0 - vdKoefH))));

                    // выберем длину дуги 
                    if (viLength[i] < firgLengthEllips[i])
                    {
                        viLength[i] = firgLengthEllips[i];
                    }
                    // Only a quarter of the perimeter is kept, because one quadrant is computed
                    // and then mirrored four ways. For example, 400 becomes 100.
                    viLength[i] = (int)Math.Round(viLength[i] / 4.0, 0);
                }

                for (int y = 0; y < radius; y++)
                {
                    // Red ellipses of width 2y are drawn one inside another on the work bitmap.
                    // For each row of the upper half, the first red pixel from the left gives the
                    // left edge of ellipse y on that row. A hit past the middle leaves the entry
                    // at 0.
                    graphWork.DrawEllipse(new Pen(Color.FromArgb(255, 0, 0), 1), radius - y, 0, 2 * y, 2 * radius);
                    for (int i = 0; i < bitmapWork.Height / 2; i++)
                    {
                        for (int j = 0; j < bitmapWork.Width; j++)
                        {
                            // проверим луч слева направо. до 
                            colorPoint = bitmapWork.GetPixel(j, i);
                            if (colorPoint.R == 255)//закрашен
                            {
                                if (j > bitmapWork.Width / 2)
                                    break;
                                else
                                { virgPoints[y, i] = j; break; }

                            }
                        }
                    }
                }
                // Under libgdiplus a bitmap with a live Graphics does not show what LockBits
                // writes into it, and LineTick writes every frame that way.
                graphWork.Dispose();

                //-------- покажем картинку .
                myForm.pictureBox1.Dock = DockStyle.None;
                myForm.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
                myForm.pictureBox1.Width = bitmapWork.Width;
                myForm.pictureBox1.Height = bitmapWork.Height;
                // The box is sized to the sphere square and centred in the form.
                myForm.pictureBox1.Left = (myForm.Width - bitmapWork.Width) / 2;
                myForm.pictureBox1.Top = (myForm.Height - bitmapWork.Height) / 2;
                myForm.pictureBox1.Image = bmpStart;

                // Sliding starts again from the left edge whenever a new picture is prepared.
                viI = 0; // первый шаг в 0
                viJ = 0; // первый шаг в 0
                fBlock = false;
            }
            catch (Exception)
            { fBlock = false; }
        }

        //  сдвигает картинку на +1 ( у нас 2)
        internal void LineTick()
        {
            try
            {
                if (myForm.pictureBox1.Height < 100 || myForm.pictureBox1.Width < 100)
                    return;
                if (fBlock)
                    return;
                fBlock = true;

                //---------- рассчитываем новую картинку
                // The buffer holds 4 bytes per pixel for the whole 2r x 2r square. Pixels that are
                // never written stay zero.
                bmpBytesFore = new byte[2 * radius * 2 * radius * 4];
                // для каждой строки, 
                for (int i = 0; i < radius; i++)
                {
                    viLengthP = viLength[i];  // длина полоски
                    koefX = (double)viLengthP / radius; // коэффициент сжатия по х
                    // koefY maps radius output rows onto the upper half of the picture, so row j
                    // reads source row j * viHeight / (2 * radius).
                    koefY = viHeight / 2.0 / radius;  // коэффициент сжатия по у

                    for (int j = 0; j < radius; j++)
                    {
                        pointMittingX = virgPoints[i, j];
                        // Only the first column at or past the ellipse edge is written, because
                        // each path out of the try ends in break. So each (ellipse i, row j) pair
                        // sets one pixel in each quadrant.
                        for (int jj = 0; jj <= radius; jj++)
                        {
                            if (jj >= pointMittingX)
                            {
                                // This is the top-left quadrant: row j, column jj.
                                viTo1 = j * (2 * radius) * 4 + jj * 4;

                                // The source column is measured from the middle of the picture,
                                // stepping outward by the quarter-arc length scaled to this
                                // ellipse. koefX stretches radius columns over viLengthP source
                                // columns.
                                viFromX = viHeight / 2 - ((int)(radius * koefX) - (int)(jj * koefX));
                                viFromY = (int)(j * koefY);
                                try
                                {
                                    // Adding the step viI and wrapping by viWidth makes the
                                    // picture slide across the sphere and come back round at the
                                    // end.
                                    viFromX = (viFromX + viI) % viWidth;
                                    bmpBytesFore[viTo1 + 0] = brgPixelsB[viFromX, viFromY]; // 0 byte B
                                    bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY]; // 1 byte G
                                    bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY]; // 2 byte R
                                    bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY]; // 3 byte L


                                    // This is the top-right quadrant: the same row, mirrored about
                                    // the vertical centre line. The source column is taken on the
                                    // other side of the picture middle.
                                    viTo1 = (j + 1) * (2 * radius) * 4 - jj * 4;
                                    viFromX = viHeight / 2 + ((int)(radius * koefX) - (int)(jj * koefX));
                                    viFromX = (viFromX + viI) % viWidth;
                                    bmpBytesFore[viTo1 + 0] = brgPixelsB[viFromX, viFromY]; // 0 byte B
                                    bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY]; // 1 byte G
                                    bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY]; // 2 byte R
                                    bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY]; // 3 byte L


                                    // This is the bottom-left quadrant: the row mirrored about the
                                    // horizontal centre line. The source row is counted up from
                                    // the bottom of the picture.
                                    viTo1 = (2 * radius) * (2 * radius) * 4 - (2 * radius) * 4 - j * (2 * radius) * 4 + jj * 4;
                                    viFromX = viHeight / 2 - ((int)(radius * koefX) - (int)(jj * koefX));
                                    viFromX = (viFromX + viI) % viWidth;
                                    viFromY = viHeight - 1 - (int)(j * koefY);

                                    bmpBytesFore[viTo1 + 0] = brgPixelsB[viFromX, viFromY]; // 0 byte B
                                    bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY]; // 1 byte G
                                    bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY]; // 2 byte R
                                    bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY]; // 3 byte L

                                    // This is the bottom-right quadrant, mirrored both ways.
                                    viTo1 = (2 * radius) * (2 * radius) * 4 - j * (2 * radius) * 4 - jj * 4;
                                    viFromX = viHeight / 2 + ((int)(radius * koefX) - (int)(jj * koefX));
                                    viFromX = (viFromX + viI) % viWidth;

                                    bmpBytesFore[viTo1 + 0] = brgPixelsB[viFromX, viFromY]; // 0 byte B
                                    bmpBytesFore[viTo1 + 1] = brgPixelsG[viFromX, viFromY]; // 1 byte G
                                    bmpBytesFore[viTo1 + 2] = brgPixelsR[viFromX, viFromY]; // 2 byte R
                                    bmpBytesFore[viTo1 + 3] = brgPixelsL[viFromX, viFromY]; // 3 byte L
                                    break;
                                }

                                catch (Exception exp)
                                {
                                    // A failure here is shown in the window title, and the row
                                    // moves on to its next pixel.
                                    myForm.Text = exp.Message;
                                    break;
                                }

                            }
                        }
                    }
                }


//---------------- выводим новую картинку на базе алгоритма.
                BitmapData bitmapData =
                      bitmapWork.LockBits(new Rectangle(0, 0, bitmapWork.Width, bitmapWork.Height),
                                      ImageLockMode.WriteOnly,
                                  PixelFormat.Format32bppRgb);

                // The whole square is copied in one block, which needs the 32bpp stride to be
                // exactly 2r * 4 bytes.
                Marshal.Copy(bmpBytesFore, 0, bitmapData.Scan0, bmpBytesFore.Length);
                bitmapWork.UnlockBits(bitmapData);

                myForm.pictureBox1.Image = bitmapWork;

                //------ меняем шаг Х
                viI += 2;
                fBlock = false;
            }
            catch (Exception)
            { fBlock = false; }
        }

    }
}
