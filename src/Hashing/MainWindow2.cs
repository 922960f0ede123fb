using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using MuLauncher.Core; 
using MuLauncher.Models;

namespace Hashing
{
    public partial class MainWindow2 : Window
    {
        // Controles Dinâmicos e Opções
        private ComboBox cmbScreenMode;
        private ComboBox cmbResolution;
        private CheckBox chkWindowsKey;
        private CheckBox chkAltTab;
        private CheckBox chkTaskKill;

        public MainWindow2()
        {
            InitializeComponent();
            GerarInterfaceDinamica();
        }

        private void GerarInterfaceDinamica()
        {
            // 1. CARREGAMENTO DO PACOTE DE LAYOUT
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string zipPath = Path.Combine(baseDir, da.LocalizedStrings.ba()); 
            if (!VfsEngine.LoadPack(zipPath))
            {
                MessageBox.Show(da.LocalizedStrings.bB(), da.LocalizedStrings.C(), MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
                return;
            }

            // 2. REDIMENSIONAMENTO DINÂMICO DO AMBIENTE
            this.Width = VfsEngine.GetWidth();
            this.Height = VfsEngine.GetHeight();
            ScreenCanvas.Width = VfsEngine.GetWidth();
            ScreenCanvas.Height = VfsEngine.GetHeight();

            // 3. CONSTRUÇÃO NATIVA
            InflarLayout();
        }

        private void InflarLayout()
        {
            ScreenCanvas.Children.Clear();
            var bc = new System.Windows.Media.BrushConverter();

            foreach (var el in VfsEngine.GetElements())
            {
                UIElement uiControl = null;

                // IMAGENS E LOGOS
                if (el.ElementType == da.LocalizedStrings.c() || el.ElementType == da.LocalizedStrings.D())
                {
                    var img = new Image
                    {
                        Width = el.Width,
                        Height = el.Height,
                        Opacity = el.Opacity,
                        Stretch = System.Windows.Media.Stretch.Fill,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top
                    };
                    if (VfsEngine.GetImageCache().ContainsKey(el.Id + da.LocalizedStrings.d()))
                    {
                        img.Source = VfsEngine.GetImageCache()[el.Id + da.LocalizedStrings.d()];
                    }
                    uiControl = img;
                }
                // BOTÕES INTERVENTIVOS
                else if (el.ElementType == da.LocalizedStrings.E())
                {
                    var border = new Border
                    {
                        Width = el.Width,
                        Height = el.Height,
                        Opacity = el.Opacity,
                        Cursor = System.Windows.Input.Cursors.Hand,
                        Tag = el,
                        CornerRadius = new CornerRadius(el.CornerRadius),
                        HorizontalAlignment = HorizontalAlignment.Left, 
                        VerticalAlignment = VerticalAlignment.Top
                    };

                    var txt = new TextBlock
                    {
                        Text = el.TextContent,
                        Foreground = (System.Windows.Media.Brush)bc.ConvertFromString(el.FontColor ?? da.LocalizedStrings.e()),
                        FontFamily = new System.Windows.Media.FontFamily(el.FontFamily ?? da.LocalizedStrings.F()),
                        FontSize = el.FontSize > 0 ? el.FontSize : 14,
                        FontWeight = el.IsBold ? FontWeights.Bold : FontWeights.Normal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };

                    System.Windows.Media.Brush normalBrush;
                    System.Windows.Media.Brush hoverBrush;
                    if (VfsEngine.GetImageCache().ContainsKey(el.Id + da.LocalizedStrings.d()))
                    {
                        normalBrush = new System.Windows.Media.ImageBrush(VfsEngine.GetImageCache()[el.Id + da.LocalizedStrings.d()]) { Stretch = System.Windows.Media.Stretch.Fill };
                        hoverBrush = VfsEngine.GetImageCache().ContainsKey(el.Id + da.LocalizedStrings.f()) ? 
                            new System.Windows.Media.ImageBrush(VfsEngine.GetImageCache()[el.Id + da.LocalizedStrings.f()]) { Stretch = System.Windows.Media.Stretch.Fill } : 
                            normalBrush;
                    }
                    else
                    {
                        normalBrush = (System.Windows.Media.Brush)bc.ConvertFromString(string.IsNullOrEmpty(el.BackgroundColor) ? da.LocalizedStrings.G() : el.BackgroundColor);
                        hoverBrush = (System.Windows.Media.Brush)bc.ConvertFromString(string.IsNullOrEmpty(el.HoverColor) ? da.LocalizedStrings.g() : el.HoverColor);
                    }

                    border.Background = normalBrush;
                    border.Child = txt;
                    border.MouseEnter += (s, e) => { border.Background = hoverBrush; };
                    border.MouseLeave += (s, e) => { border.Background = normalBrush; };
                    border.PreviewMouseLeftButtonDown += (s, e) => AcaoEventoVisual(s, e); 
                    uiControl = border;
                }
                // CABEÇALHOS (HEADER)
                else if (el.ElementType == da.LocalizedStrings.H())
                {
                    var g = new Grid
                    {
                        Width = el.Width,
                        Height = el.Height,
                        Opacity = el.Opacity
                    };
                    
                    var txt = new TextBlock
                    {
                        Text = el.TextContent,
                        FontFamily = new System.Windows.Media.FontFamily(el.FontFamily ?? da.LocalizedStrings.F()),
                        FontSize = el.FontSize > 0 ? el.FontSize : 14,
                        FontWeight = el.IsBold ? FontWeights.Bold : FontWeights.Normal,
                        Foreground = (System.Windows.Media.Brush)bc.ConvertFromString(el.FontColor ?? da.LocalizedStrings.e()),
                        TextWrapping = TextWrapping.Wrap,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };

                    if (el.HasDropShadow)
                    {
                        txt.Effect = new DropShadowEffect
                        {
                            Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(el.ShadowColor ?? da.LocalizedStrings.h()),
                            BlurRadius = 5,
                            ShadowDepth = 3,
                            Direction = 315
                        };
                    }
                    g.Children.Add(txt);
                    uiControl = g;
                }
                // CAIXAS DE TEXTO DE INPUT NATIVA
                else if (el.ElementType == da.LocalizedStrings.I())
                {
                    var tb = new TextBox
                    {
                        Width = el.Width,
                        Height = el.Height,
                        Text = el.TextContent,
                        FontSize = el.FontSize > 0 ? el.FontSize : 14,
                        FontFamily = new System.Windows.Media.FontFamily(el.FontFamily ?? da.LocalizedStrings.F()),
                        Background = (System.Windows.Media.Brush)bc.ConvertFromString(string.IsNullOrEmpty(el.BackgroundColor) ? da.LocalizedStrings.i() : el.BackgroundColor),
                        Foreground = (System.Windows.Media.Brush)bc.ConvertFromString(el.FontColor ?? da.LocalizedStrings.e()),
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Padding = new Thickness(5, 0, 5, 0)
                    };
                    uiControl = tb;
                }
                // CHECKBOX NATIVO
                else if (el.ElementType == da.LocalizedStrings.bb())
                {
                    var chk = new CheckBox
                    {
                        Width = el.Width,
                        Height = el.Height,
                        Content = el.TextContent,
                        FontSize = el.FontSize > 0 ? el.FontSize : 14,
                        FontFamily = new System.Windows.Media.FontFamily(el.FontFamily ?? da.LocalizedStrings.F()),
                        Foreground = (System.Windows.Media.Brush)bc.ConvertFromString(el.FontColor ?? da.LocalizedStrings.e()),
                        VerticalContentAlignment = VerticalAlignment.Center
                    };
                    
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(da.LocalizedStrings.bC()))
                    {
                        if (el.ActionType == da.LocalizedStrings.bc())
                        {
                            chk.IsChecked = (int)key.GetValue(da.LocalizedStrings.bD(), 1) == 1;
                            chkWindowsKey = chk;
                        }
                        else if (el.ActionType == da.LocalizedStrings.bd())
                        {
                            chk.IsChecked = (int)key.GetValue(da.LocalizedStrings.bE(), 1) == 1;
                            chkAltTab = chk;
                        }
                        else if (el.ActionType == da.LocalizedStrings.be())
                        {
                            chk.IsChecked = (int)key.GetValue(da.LocalizedStrings.bF(), 0) == 1;
                            chkTaskKill = chk;
                        }
                    }
                    uiControl = chk;
                }
                // COMBO BOX NATIVO
                else if (el.ElementType == da.LocalizedStrings.bf())
                {
                    var cbb = new ComboBox
                    {
                        Width = el.Width,
                        Height = el.Height,
                        FontSize = el.FontSize > 0 ? el.FontSize : 14,
                        FontFamily = new System.Windows.Media.FontFamily(el.FontFamily ?? da.LocalizedStrings.F()),
                        VerticalContentAlignment = VerticalAlignment.Center
                    };

                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(da.LocalizedStrings.bC()))
                    {
                        if (el.ActionType == da.LocalizedStrings.bG())
                        {
                            cbb.Items.Add(da.LocalizedStrings.bg());
                            cbb.Items.Add(da.LocalizedStrings.bH());
                            cbb.Items.Add(da.LocalizedStrings.bh());
                            cbb.Items.Add(da.LocalizedStrings.bI());
                            cbb.Items.Add(da.LocalizedStrings.bi());
                            cbb.Items.Add(da.LocalizedStrings.bJ());
                            
                            int savedRes = (int)key.GetValue(da.LocalizedStrings.bj(), 1);
                            cbb.SelectedIndex = Math.Max(0, Math.Min(savedRes, cbb.Items.Count - 1));
                            cmbResolution = cbb;
                        }
                        else if (el.ActionType == da.LocalizedStrings.bK())
                        {
                            cbb.Items.Add(da.LocalizedStrings.bk());
                            cbb.Items.Add(da.LocalizedStrings.bL());
                            int savedMode = (int)key.GetValue(da.LocalizedStrings.bl(), 1);
                            cbb.SelectedIndex = savedMode;
                            cmbScreenMode = cbb;
                        }
                    }
                    uiControl = cbb;
                }

                // POSIÇÃO DINAMICAMENTE FIEL
                if (uiControl != null)
                {
                    Canvas.SetLeft(uiControl, el.X);
                    Canvas.SetTop(uiControl, el.Y);
                    Panel.SetZIndex(uiControl, el.ZIndex);
                    ScreenCanvas.Children.Add(uiControl);
                }
            }
        }

        private void AcaoEventoVisual(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement fe && fe.Tag is ElementModel el)
            {
                switch (el.ActionType)
                {
                    case var act when act == da.LocalizedStrings.J() || act == da.LocalizedStrings.bM():
                        this.Close();
                        break;

                    case var act when act == da.LocalizedStrings.bm():
                        // Salva as configurações no registro
                        try
                        {
                            using (RegistryKey configKey = Registry.CurrentUser.CreateSubKey(da.LocalizedStrings.bC()))
                            {
                                // Registrando a Resolução
                                if (cmbResolution != null)
                                {
                                    configKey.SetValue(da.LocalizedStrings.bj(), cmbResolution.SelectedIndex, RegistryValueKind.DWord);
                                }

                                // Registrando o Modo de Tela
                                if (cmbScreenMode != null)
                                {
                                    configKey.SetValue(da.LocalizedStrings.bl(), cmbScreenMode.SelectedIndex, RegistryValueKind.DWord);
                                }

                                // Registrando Atalhos e Otimizações globais
                                if (chkWindowsKey != null) configKey.SetValue(da.LocalizedStrings.bD(), chkWindowsKey.IsChecked == true ? 1 : 0, RegistryValueKind.DWord);
                                if (chkAltTab != null) configKey.SetValue(da.LocalizedStrings.bE(), chkAltTab.IsChecked == true ? 1 : 0, RegistryValueKind.DWord);
                                if (chkTaskKill != null) configKey.SetValue(da.LocalizedStrings.bF(), chkTaskKill.IsChecked == true ? 1 : 0, RegistryValueKind.DWord);
                            }

                            MessageBox.Show(da.LocalizedStrings.bN(), da.LocalizedStrings.bn(), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(da.LocalizedStrings.bO() + ex.Message, da.LocalizedStrings.bo(), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        break;

                    case var act when act == da.LocalizedStrings.j():
                        if (!string.IsNullOrEmpty(el.ActionParam))
                        {
                            System.Diagnostics.Process.Start(el.ActionParam);
                        }
                        break;
                }
            }
        }

        private void BarraTitulo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
