/*
 * Builds a water-reflection animation in the form's picture box: the top half shows the chosen
 * summer image, and the bottom half shows a tinted, mirrored, blurred copy that ripples sideways
 * from frame to frame. vNewSize loads the file and rebuilds the bitmaps. It blurs the mirror once,
 * through vSetBlur and then vBlurVertical. LineTick is then called repeatedly to redraw the lower
 * half through Paint and step the frame counter. After a rebuild, graph draws into the full-size
 * bitmap, and fBlock makes LineTick and any second vNewSize return while a rebuild runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
namespace Pelberia
{
	class clReflection3
	{
		/// <summary>
		/// Mirrored, tinted and blurred copy of the image, half the box height tall; Paint reads it
		/// as the source of every rippled frame.
		/// </summary>
		Bitmap bmpRotateStart;

		private static System.Drawing.Bitmap bmpStart { get; set; }
		/// <summary>
		/// Full box-sized canvas that graph draws on after a rebuild and that LineTick hands to the
		/// picture box.
		/// </summary>
		private System.Drawing.Bitmap bitmap { get; set; }

		public int stridebmRotate { get; set; }
		/// <summary>
		/// Width is divided by this in integer arithmetic to give the ripple scale d in Paint; a
		/// width of 800 gives d = 8.
		/// </summary>
		private int viRippleGranularity = 100;
		public Random r = new Random(DateTime.Now.Millisecond);
		/// <summary>
		/// Frames in one ripple cycle; Paint also trims this many source columns from the right.
		/// </summary>
		int viNumFrames = 40;
		double vdDamping = 1;
		public bool fBlock = false;
		/// <summary>
		/// Added to the column index in Paint, so the ripple amplitude is not zero at the left
		/// edge.
		/// </summary>
		double vdWaveHeight = 100;

		private int viI { get; set; }
		private int viJ { get; set; }
		byte[] brgPixels;

		ImageAttributes imageattributes = new ImageAttributes();

		Form1 myForm;
		int viWidth;
		int viHeight;
		public Graphics graph;


		public clReflection3(Form1 form1)
		{
			myForm = form1;
		}
		Color[,] rgColor;

		public void vNewSize()
		{
			try
			{
				if (fBlock)
				{
					return;
				}
				fBlock = true;
				viWidth = myForm.pictureBox1.Width;
				viHeight = myForm.pictureBox1.Height;

				// Sizes under 100 pixels are skipped, which also keeps d in Paint at 1 or more.
				if (viWidth<100 || viHeight<100)
				{
					fBlock = false;
					return;
				}

				if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
				{
					fBlock = false;
					return;
				}
				var fileName = myForm.srgFilesSummer[myForm.viImageSummer];

				if (!String.IsNullOrEmpty(fileName))
				{
					Bitmap bmptempStart = new Bitmap(fileName);					
					// The previous rebuild's Graphics and bitmaps go; the picture box shows the old
					// bitmap until the next tick, so that one stays.
					if (graph != null) graph.Dispose();
					if (bmpStart != null) bmpStart.Dispose();
					if (bmpRotateStart != null) bmpRotateStart.Dispose();
					bmpStart = new Bitmap(viWidth, viHeight / 2);
					graph = Graphics.FromImage(bmpStart);					
					graph.DrawImage(bmptempStart,
					new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmptempStart.Width, bmptempStart.Height, GraphicsUnit.Pixel);
					rgColor = new Color[viWidth,viHeight];

					graph.Dispose();
					bmpRotateStart = new Bitmap(viWidth, viHeight/2);
					graph = Graphics.FromImage(bmpRotateStart);
					// The matrix scales red by 0.7, green by 0.9, blue by 1 and alpha by 0.7, so a
					// pixel (200,200,200,255) becomes about (140,180,200,178): a bluish, partly
					// transparent mirror.
					imageattributes.Dispose();
					imageattributes = new ImageAttributes();
					imageattributes.SetColorMatrix(new ColorMatrix(
						new float[][]{ new float[]{.7f, 0,0,0,0},
                               new float[]{0,.9f, 0,0,0},
                                new float[]{0,0,1f,0,0},
							   new float[]{0,0,0,.7f,0},
                                new float[]{0,0,0,0,1f}
                              }));
					graph.DrawImage(bmptempStart,
					new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmptempStart.Width, bmptempStart.Height, GraphicsUnit.Pixel, imageattributes);

					// Rotating 180 degrees and flipping horizontally amounts to a vertical flip,
					// so the copy is upside down like a reflection.
					bmpRotateStart.RotateFlip(RotateFlipType.Rotate180FlipX);

					graph.Dispose();
					bmptempStart.Dispose();




					//Чтобы не мигало
					bitmap = new Bitmap(viWidth, viHeight);
					graph = Graphics.FromImage(bitmap);
					graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					graph.Clear(Color.White);

					graph.DrawImage(bmpStart,
					new Rectangle(0, 0, viWidth, viHeight / 2), 0, 0, bmpStart.Width, bmpStart.Height, GraphicsUnit.Pixel);

					try
					{
						// The blur needs bitmap to exist, since its width sets the row padding; if
						// the blur fails, the mirror stays unblurred but the rebuild still
						// finishes.
						vSetBlur(8);
					}
					catch (Exception exc)
					{
					}
				}
				// The frame restarts at 0 even when the file name was empty and nothing was
				// rebuilt.
				viI = 0;
				viJ = 0;

				fBlock = false;
			}
			catch (Exception e)
			{
				// Clearing the flag on failure keeps a bad file from locking out later rebuilds
				// and every tick.
				fBlock = false;
			}
		}
		
		public void LineTick()
		{
			// Exceptions, such as graph still being null before the first rebuild, are swallowed
			// here.
			try
			{
				if (fBlock)
				{
					return;
				}
				if (myForm.viImageSummer < 0 || myForm.viImageSummer > myForm.srgFilesSummer.Length - 1)
				{
					return;
				}
				// Starting one row above the midpoint with one extra row of height overlaps the
				// top half by a row, so no seam shows; Paint then draws the rippled copy over the
				// same rectangle.
				graph.DrawImage(bmpRotateStart, new Rectangle(0, viHeight / 2-1, viWidth, viHeight/2+1), 0, 0, bmpRotateStart.Width, bmpRotateStart.Height, GraphicsUnit.Pixel);
				Paint();
				viJ = viJ + 1;

				// viJ takes 41 values, 0 through 40; frames 0 and 40 give the same phase.
				if (viJ > viNumFrames)
				{
					viJ = 0;
				}

				myForm.pictureBox1.Image = bitmap;
			}
			catch (Exception e)
			{

			}
		}


		unsafe void Paint()
		{
			// Holds the width in pixels; the int pointers below step one 4-byte pixel each,
			// matching rows of width×4 bytes in the 32-bit format.
			int viStride = bmpRotateStart.Width;
			int h = bmpRotateStart.Height;
			Bitmap bmpTemp = new Bitmap(viStride, h);

			double dbphase = 0;
			int xx = 0;
			int off;
			double d = viStride / viRippleGranularity;
			

			BitmapData BitmapDataOld = bmpRotateStart.LockBits(
				new Rectangle(0, 0, viStride, h),
				ImageLockMode.ReadOnly,
				PixelFormat.Format32bppRgb);

			try
			{

				BitmapData bitmapDataNew = bmpTemp.LockBits(
					new Rectangle(0, 0, viStride, bmpTemp.Height),
					ImageLockMode.WriteOnly,
					PixelFormat.Format32bppRgb);

				try
				{
					// The phase goes once round the circle per cycle; viJ = 10 gives pi/2.
					dbphase = 2 * Math.PI * viJ / viNumFrames;

					int* newRef = (int*)bitmapDataNew.Scan0;
					int* oldRef = (int*)BitmapDataOld.Scan0;

					unsafe
					{
						for (int col = 0; col < viStride; col++)
						{


							// Horizontal shift for this column. For width 800 (d = 8) at col 799
							// and phase 0, the cosine of 0.01 is about 1, so off =
							// (int)(8×899/800) = 8, and the column is read from 791. At col 0 the
							// factor 100/800 keeps the shift within 1 pixel.
							off = (int)(d / vdDamping * Math.Cos(d * (viStride - col) / (double)(col + 1) + dbphase) * (col + vdWaveHeight) / (double)viStride);
							// A source left of column 0, or past the last column after a negative
							// off, falls back to the column itself.
							xx = col < off ? col : col - off;
							xx = xx >= 0 ? xx : col;
							xx = xx > viStride-1 ? col : xx;
							for (int row = 0; row < h; row++)
							{
								// Each output column is the whole source column xx, so the ripple
								// only moves columns sideways.
								newRef[col + row * viStride] = oldRef[xx + row * viStride];

							}

						}

					}
				}
				catch
				{
				}
				// Release image data
				finally
				{
					bmpTemp.UnlockBits(bitmapDataNew);
				}
			}
			finally
			{
				try
				{
					bmpRotateStart.UnlockBits(BitmapDataOld);
				}
				catch (Exception e)
				{

				}
			}

			// Only the first Width minus viNumFrames source columns are drawn, stretched across
			// the full width; for width 800 that is columns 0 to 759.
			graph.DrawImage(bmpTemp,
			new Rectangle(0, viHeight/2-1, viStride, viHeight/2+1), 0, 0, bmpTemp.Width-viNumFrames, bmpTemp.Height, GraphicsUnit.Pixel );
			// The brush fades from clear white to solid white over a band viHeight/2 tall and
			// repeats, so over the lower half the reflection fades to white toward the bottom; the
			// fill past the bitmap is clipped.
			LinearGradientBrush br = new LinearGradientBrush(new Rectangle(0, 0, viStride, viHeight / 2), Color.FromArgb(0,Color.White), Color.White, 90f);
			graph.FillRectangle(br, new Rectangle(0, viHeight / 2, viStride, viHeight));//+Bottom
			br.Dispose();
			bmpTemp.Dispose();

		}//---------Paint--------------
		/// <summary>
		/// Horizontal box blur of bmpRotateStart in place: each pixel becomes the average of itself
		/// and the next blurSize−1 pixels in its row. Writes land only on the current pixel while
		/// reads run rightward, so every average uses original values.
		/// </summary>
		unsafe void vSetBlur(int blurSize)
		{
			int blurS = blurSize;

			BitmapData bitmapData = bmpRotateStart.LockBits(new Rectangle(0, 0, bmpRotateStart.Width, bmpRotateStart.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
			int bytesPerPixel = Bitmap.GetPixelFormatSize(bitmapData.PixelFormat) / 8;
			int stride = bitmapData.Stride; // width of image in bytes  
			IntPtr Scan0 = bitmapData.Scan0;
			int rr = 0, gg = 0, bb = 0, aa = 0;
			int rrprev = 0, ggprev = 0, bbprev = 0, aaprev = 0;
			int rr2 = 0, gg2 = 0, bb2 = 0, aa2 = 0;
			int rr2prev = 0, gg2prev = 0, bb2prev = 0, aa2prev = 0;


			unsafe
			{
				byte* p = (byte*)(void*)Scan0;
				// Built from bitmap's width, so bitmap must exist before this runs; with equal
				// widths and 4-byte pixels the padding is zero.
				int nOffset = stride - bitmap.Width * 4;
				int width = bmpRotateStart.Width;
				int height = bmpRotateStart.Height;

				int blurSizeTMP = blurSize;

				for (int yy = 0; yy < height; ++yy)
				{

					// Restored for each row because it shrinks near the right edge.
					blurSize = blurSizeTMP;
					for (int xx = 0; xx < viWidth; xx++)
					{
						// The window narrows to stay inside the row: at xx = viWidth−8 it spans 7
						// pixels, and at viWidth−2 just one.
						if (xx + blurSize >= viWidth)
						{
							blurSize = viWidth - 1 - xx;
						}

						// Only a row's last pixel gets here. bb2prev (from the one-pixel window)
						// and bb2 (from the two-pixel window) both hold the original pixel
						// viWidth−2, so the result is (last + 2 × left neighbour) / 3.
						if (blurSize <= 0)
						{
							bb = (p[0] + bb2prev + bb2) / 3;
							gg = (p[1] + gg2prev + gg2) / 3;
							rr = (p[2] + rr2prev + rr2) / 3;
							aa = (p[3] + aa2prev + aa2) / 3;

							p[0] = (byte)bb;
							p[1] = (byte)gg;
							p[2] = (byte)rr;
							p[3] = (byte)aa;

							p += bytesPerPixel;
						}
						else
						{
							rr = 0; gg = 0; bb = 0; aa = 0;

							for (int i = 0; i < blurSize; ++i)
							{
								// The first two pixels of each window are remembered for that
								// last-pixel case.
								if (i == 0)
								{
									bb2prev = p[i * bytesPerPixel];
									gg2prev = p[1 + i * bytesPerPixel];
									rr2prev = p[2 + i * bytesPerPixel];
									aa2prev = p[3 + i * bytesPerPixel];
								}
								if (i == 1)
								{
									bb2 = p[i * bytesPerPixel];
									gg2 = p[1 + i * bytesPerPixel];
									rr2 = p[2 + i * bytesPerPixel];
									aa2 = p[3 + i * bytesPerPixel];
								}

								bb += p[i * bytesPerPixel];
								gg += p[1 + i * bytesPerPixel];
								rr += p[2 + i * bytesPerPixel];
								aa += p[3 + i * bytesPerPixel];
							}

							aa /= blurSize;
							rr /= blurSize;
							gg /= blurSize;
							bb /= blurSize;

							p[0] = (byte)bb;
							p[1] = (byte)gg;
							p[2] = (byte)rr;
							p[3] = (byte)aa;

							p += bytesPerPixel;
						}

					}

					p += nOffset;
				}
			}

			bmpRotateStart.UnlockBits(bitmapData);
			vBlurVertical(blurS);
		}




		unsafe void vBlurVertical(int blurS)
		{
			// For the 8 passed in, the window is 3 rows; it is halved when it reaches the image
			// height, and 0 becomes 1.
			int blurSize = blurS - 5;


			BitmapData bitmapData = bmpRotateStart.LockBits(new Rectangle(0, 0, bmpRotateStart.Width, bmpRotateStart.Height),
				ImageLockMode.ReadWrite, bmpRotateStart.PixelFormat);
			int bytesPerPixel = Bitmap.GetPixelFormatSize(bitmapData.PixelFormat) / 8;
			int stride = bitmapData.Stride; // width of image in bytes  
			IntPtr Scan0 = bitmapData.Scan0;
			int rr = 0, gg = 0, bb = 0, aa = 0;

			unsafe
			{

				byte* start = (byte*)(void*)Scan0;
				int nOffset = stride - bitmap.Width * 4;
				// Row size in bytes, used both to end the pixel loop and to step between rows,
				// which assumes the stride equals width×4.
				int bpp = bmpRotateStart.Width * 4;
				int height = bmpRotateStart.Height;

				if (blurSize >= height)
				{
					blurSize /= 2;
				}
				if (blurSize == 0)
				{
					blurSize = 1;
				}

				// Each byte becomes the average of that byte in this row and the rows below,
				// reading only rows not yet written; the last row is left unchanged.
				for (int zz = 0; zz < height - 1; ++zz)
				{
					// Near the bottom the window shrinks and stays shrunk: with 3 rows, row
					// height−3 averages 2 rows and row height−2 only itself.
					if (zz + blurSize > height - 1)
					{
						blurSize = height - zz - 1;
					}


					int dy = blurSize;

					for (int i = 0; i < bpp; i += 4)
					{
						rr = 0; gg = 0; bb = 0; aa = 0;

						for (int z = 0; z < dy; ++z)
						{
							bb += start[z * bpp];
							gg += start[1 + z * bpp];
							rr += start[2 + z * bpp];
							aa += start[3 + z * bpp];

						}
						aa = aa / blurSize;
						rr = rr / blurSize;
						gg = gg / blurSize;
						bb = bb / blurSize;

						start[0] = (byte)bb;
						start[1] = (byte)gg;
						start[2] = (byte)rr;
						start[3] = (byte)aa;

						start += 4;
					}
					start += nOffset;
				}

			}
			// Keeps a byte copy of the blurred mirror, stride × height bytes long.
			brgPixels = new byte[stride * bitmapData.Height];
			Marshal.Copy(Scan0, brgPixels, 0, brgPixels.Length);
			bmpRotateStart.UnlockBits(bitmapData);
		}
	}
}
